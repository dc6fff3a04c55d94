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

        public AndroidJavaObject(string className)
        {
            m_Class = FindClass(className);
            m_Instance = Activator.CreateInstance(m_Class);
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

        object Invoke(string methodName, object[] args)
        {
            args = Unwrap(args);
            // Overloads are matched here by name and argument count, converting each argument with
            // Convert.ChangeType, rather than by the Java method signature that Unity's bridge
            // builds from the argument types.
            foreach (MethodInfo m in m_Class.GetMethods(Flags(false)).Where(m => m.Name == methodName))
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
                    return m.Invoke(m_Instance, converted);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException)
                {
                    // another overload may take these arguments
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        object Read(string fieldName)
        {
            FieldInfo f = m_Class.GetField(fieldName, Flags(true));
            PropertyInfo p = f == null ? m_Class.GetProperty(fieldName, Flags(true)) : null;
            if (f == null && p == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            return f != null ? f.GetValue(null) : p.GetValue(null);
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

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(methodName, args));
        public T GetStatic<T>(string fieldName) => Result<T>(Read(fieldName));

        /// <summary>
        /// Nothing is released in this stub, unlike Unity's Dispose, which frees the JNI reference
        /// the object holds.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
