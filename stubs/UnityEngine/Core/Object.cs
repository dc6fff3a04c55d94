// Stand-in for the Unity engine's UnityEngine.Object: instance ids, names, Instantiate, Destroy and the
// "destroyed object equals null" rule.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        readonly int m_InstanceID = --s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_InstanceID;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        // The copy keeps the original's local position, rotation and scale, under the parent if given.
        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = Cloner.Clone(source, parent, source.name + "(Clone)");
            Lifecycle.Activate(clone);
            if (original is Component c)
            {
                return clone.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), c)];
            }
            return clone;
        }

        // Gone at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Frame.DestroyLater(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.m_Scene != null)
            {
                Transform root = go.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
            }
        }
    }
}
