// Stand-in for the Unity engine's object copy behind Instantiate: the object tree, its components and
// their serialized fields, with references inside the copied tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 8;

        internal static GameObject Clone(GameObject source, Transform parent, string name)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = Shell(source, parent != null ? parent.m_GameObject.m_Scene : SceneManager.ActiveScene, map);
            root.name = name;
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            if (parent != null)
            {
                root.m_Transform.m_Parent = parent;
                parent.m_Children.Add(root.m_Transform);
            }
            return root;
        }

        static GameObject Shell(GameObject source, SceneData scene, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, scene, source.m_Transform is RectTransform)
            {
                m_ActiveSelf = source.m_ActiveSelf,
                tag = source.tag,
                m_Placeholder = source.m_Placeholder,
            };
            map[source] = go;
            Transform s = source.m_Transform, t = go.m_Transform;
            map[s] = t;
            t.m_LocalPosition = s.m_LocalPosition;
            t.m_LocalRotation = s.m_LocalRotation;
            t.m_LocalScale = s.m_LocalScale;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in s.m_Children)
            {
                Transform ct = Shell(child.m_GameObject, scene, map).m_Transform;
                ct.m_Parent = t;
                t.m_Children.Add(ct);
            }
            return go;
        }

        // The stand-in's own types hold their state in plain fields; the game's follow Unity's rule.
        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";

        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static bool IsDelegate(Type t) => typeof(Delegate).IsAssignableFrom(t)
            || (t.IsArray && IsDelegate(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericArguments().Length == 1 && typeof(IList).IsAssignableFrom(t) && IsDelegate(t.GetGenericArguments()[0]));

        internal static bool IsSerialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            if (src is Behaviour b)
            {
                ((Behaviour)dst).m_Enabled = b.m_Enabled;
            }
            for (Type t = src.GetType(); t != null && !IsBase(t); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || IsDelegate(f.FieldType) || (!engine && !IsSerialized(f)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(src), engine, map, depth, out object value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        static bool TryCopy(object value, bool engine, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            // A null reference stays null in the copy, whereas Unity's serializer gives a null
            // field of a [Serializable] class type a new instance when it copies.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                result = map.TryGetValue(o, out object mapped) ? mapped : o;
                return true;
            }
            if (depth >= MaxDepth)
            {
                return false;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), engine, map, depth + 1, out object item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    copy.Add(TryCopy(element, engine, map, depth + 1, out object item) ? item : null);
                }
                result = copy;
                return true;
            }
            if (type.Assembly == typeof(object).Assembly)
            {
                return engine;
            }
            if (IsEngine(type) || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return engine;
        }
    }
}
