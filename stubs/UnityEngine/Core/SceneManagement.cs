// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes are not written, so loading one
// makes an empty scene of that name active on the next frame, keeping only DontDestroyOnLoad objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string m_Name;
        internal SceneData(string name) { m_Name = name; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity also has Additive; this stub has only Single.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.m_Name;

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Lifecycle.s_Objects)
            {
                if (go.m_Scene == m_Data && go.m_Transform.m_Parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static SceneData ActiveScene = new SceneData("Boot");
        internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
        static readonly List<(string name, AsyncOperation op)> s_Pending = new List<(string, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(ActiveScene);

        /// <summary>
        /// Any name loads here; Unity returns null for a scene not in the build.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add((sceneName, op));
            return op;
        }

        internal static void LoadPending()
        {
            foreach (var (name, op) in s_Pending.ToArray())
            {
                s_Pending.RemoveAt(0);
                foreach (GameObject go in GetActiveScene().GetRootGameObjects())
                {
                    Lifecycle.DestroyNow(go);
                }
                ActiveScene = new SceneData(name);
                op.isDone = true;
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                {
                    Frame.Guard(() => handler(GetActiveScene(), LoadSceneMode.Single));
                }
            }
        }

        internal static void Reset()
        {
            ActiveScene = new SceneData("Boot");
            DontDestroyScene = new SceneData("DontDestroyOnLoad");
            s_Pending.Clear();
            sceneLoaded = null;
        }
    }
}
