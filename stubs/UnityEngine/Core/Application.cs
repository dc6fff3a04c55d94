// Stand-in for the Unity engine's Application and Input: settable statics the player and tests fill in,
// and key/pointer state whose one-frame edges are worked out at each Frame.Step.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string persistentDataPath = ".";
        public static string streamingAssetsPath = "Resources";
        public static string version = "1.0.0";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PressedSince = new HashSet<KeyCode>(), s_ReleasedSince = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        // Windows of their own over the game (web views): while one is shown, the last one shown
        // takes the back key alone, and the scripts do not see it.
        public static readonly List<System.Action> backKeyWindows = new List<System.Action>();

        // No pointer is driven here: the button is never held, the position stays at the origin.
        public static Vector3 mousePosition => Vector3.zero;

        public static void SetKey(KeyCode k, bool down)
        {
            if (down && s_Held.Add(k))
            {
                s_PressedSince.Add(k);
            }
            else if (!down && s_Held.Remove(k))
            {
                s_ReleasedSince.Add(k);
            }
        }

        public static bool GetKeyDown(KeyCode k) => s_Down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => s_Up.Contains(k);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        // The changes since the last frame become this frame's edges.
        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_PressedSince);
            s_Up.Clear();
            s_Up.UnionWith(s_ReleasedSince);
            s_PressedSince.Clear();
            s_ReleasedSince.Clear();
            if (backKeyWindows.Count > 0)
            {
                s_Down.Remove(KeyCode.Escape);
                if (s_Up.Remove(KeyCode.Escape))
                {
                    Frame.Guard(backKeyWindows[backKeyWindows.Count - 1]);
                }
            }
        }

        internal static void Reset()
        {
            backKeyWindows.Clear();
            s_Held.Clear();
            s_PressedSince.Clear();
            s_ReleasedSince.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}
