// Stand-in for the Unity engine's script lifecycle: the live objects and the messages sent to scripts by
// name (Awake, OnEnable, Start, Update, OnDisable, OnDestroy...), private and protected methods too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        // The methods of that name the most derived class declares (walking up to the first that has any).
        static MethodInfo[] Methods(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found.Length == 0; t = t.BaseType)
                {
                    found = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo[] ms = Methods(type, name);
            return ms.Length > 0 ? ms[0] : null;
        }

        // Calls the message; with a value, a one-parameter overload is preferred. False when there is none.
        internal static bool Send(MonoBehaviour mb, string name, object value = null, bool withValue = false)
        {
            MethodInfo[] ms = Methods(mb.GetType(), name);
            MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (withValue && value != null ? 1 : 0)) ?? (withValue && ms.Length > 0 ? ms[0] : null);
            if (m == null)
            {
                return false;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        // Awake once, then OnEnable when enabled.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.isActiveAndEnabled)
            {
                Enable(mb);
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_Awoken && !mb.m_EnableSent)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        // The object became active in the hierarchy: its scripts and those of its active children wake.
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_GameObject == go && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        // The object left the hierarchy's active part: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        /// <summary>
        /// A Transform passed here is left untouched with no message, while Unity refuses to
        /// destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                if (mb.m_Awoken)
                {
                    Send(mb, "OnDestroy");
                }
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // Start, once, for every enabled script of an active object that has not started yet.
        internal static void StartAll()
        {
            bool more = true;
            while (more)
            {
                more = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        more = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }
    }
}
