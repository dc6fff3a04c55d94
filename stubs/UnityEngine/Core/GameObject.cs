// Stand-in for the Unity engine's GameObject: components, active state, tags, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;      // null: an asset (a loaded view), which gets no messages
        internal bool m_Placeholder;     // made from a view: missing parts are made on demand

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, SceneManager.ActiveScene, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, SceneData scene, bool rect)
        {
            this.name = name;
            m_Scene = scene;
            Attach(rect ? new RectTransform() : new Transform());
            if (scene != null)
            {
                Lifecycle.s_Objects.Add(this);
            }
        }

        internal bool IsLive => m_Scene != null && !m_Destroyed;

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity rejects a tag that is not defined in its tag
        /// list and logs an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (IsLive && was != activeInHierarchy)
            {
                if (value)
                {
                    Lifecycle.Activate(this);
                }
                else
                {
                    Lifecycle.Deactivate(this);
                }
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t)
            {
                m_Transform = t;
                m_Components.Insert(0, t);
                return;
            }
            m_Components.Add(c);
            if (m_Scene != null && c is MonoBehaviour mb)
            {
                Lifecycle.s_Behaviours.Add(mb);
            }
        }

        internal void MoveToScene(SceneData scene)
        {
            m_Scene = scene;
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.MoveToScene(scene);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = AddInternal(type);
            if (c is MonoBehaviour mb && IsLive && activeInHierarchy)
            {
                Lifecycle.Wake(mb);
            }
            return c;
        }

        // Adds without messages; required components come first (and do get theirs).
        internal Component AddInternal(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    m_Transform.ReplaceWith(new RectTransform());
                }
                return m_Transform;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Cannot add component of type " + type.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (FindComponent(rc.m_Type0) == null)
                {
                    AddComponent(rc.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && m_Placeholder && !m_Destroyed)
            {
                c = Views.AddMissing(this, type);
            }
            return c;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        // Active objects only.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, found);
            }
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>
        /// Scripts get the message here whether or not the object is active, while Unity sends no
        /// messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    received |= Lifecycle.Send(mb, methodName, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Active objects of the loaded scenes, by name or by a path of names.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Lifecycle.s_Objects.ToArray())
            {
                if (go.name != path[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                if (path.Length == 1)
                {
                    return go;
                }
                Transform t = go.m_Transform.FindExisting(path[1]);
                if (t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }
    }
}
