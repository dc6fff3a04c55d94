// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass): calls go by
// reflection to the stand-ins of the app's Java side, classes marked [JavaClass("java.class.Name")].
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type m_Class;
        internal readonly object m_Instance;   // null for the static side

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = FindClass(className);
            m_Instance = Activator.CreateInstance(m_Class, Unwrap(args));
        }

        internal AndroidJavaObject(Type type, object instance)
        {
            m_Class = type;
            m_Instance = instance;
        }

        internal static Type FindClass(string className)
        {
            Type type = typeof(JavaClassAttribute).Assembly.GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == className);
            return type ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        static object[] Unwrap(object[] args) => args?.Select(a => a is AndroidJavaObject o ? o.m_Instance : a).ToArray() ?? new object[0];

        BindingFlags Flags(bool isStatic) => BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            args = Unwrap(args);
            foreach (MethodInfo m in m_Class.GetMethods(Flags(isStatic)).Where(m => m.Name == methodName))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                {
                    continue;
                }
                try
                {
                    object[] converted = ps.Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])
                        ? args[i] : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
                    return m.Invoke(isStatic ? null : m_Instance, converted);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException)
                {
                    // another overload may take these arguments
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        object Read(bool isStatic, string fieldName)
        {
            FieldInfo f = m_Class.GetField(fieldName, Flags(isStatic));
            PropertyInfo p = f == null ? m_Class.GetProperty(fieldName, Flags(isStatic)) : null;
            if (f == null && p == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            return f != null ? f.GetValue(isStatic ? null : m_Instance) : p.GetValue(isStatic ? null : m_Instance);
        }

        void Write(bool isStatic, string fieldName, object value)
        {
            value = Unwrap(new[] { value })[0];
            FieldInfo f = m_Class.GetField(fieldName, Flags(isStatic));
            PropertyInfo p = f == null ? m_Class.GetProperty(fieldName, Flags(isStatic)) : null;
            if (f == null && p == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            if (f != null)
            {
                f.SetValue(isStatic ? null : m_Instance, value);
            }
            else
            {
                p.SetValue(isStatic ? null : m_Instance, value);
            }
        }

        // A primitive or string comes back as it is; any other object wrapped as a Java object.
        static T Result<T>(object value)
        {
            if (value == null)
            {
                return default;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) => Invoke(false, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(false, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(true, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(true, methodName, args));
        public T Get<T>(string fieldName) => Result<T>(Read(false, fieldName));
        public T GetStatic<T>(string fieldName) => Result<T>(Read(true, fieldName));
        public void Set<T>(string fieldName, T val) => Write(false, fieldName, val);
        public void SetStatic<T>(string fieldName, T val) => Write(true, fieldName, val);

        public void Dispose() { }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
