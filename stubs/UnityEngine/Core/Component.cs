// Stand-in for the Unity engine's Component and Behaviour: a part of a GameObject, forwarding to it.
namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnableSent;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.IsLive && m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Enable(this);
                    }
                    else
                    {
                        Lifecycle.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
