// Stand-in for the Unity engine's Debug (log lines on stdout with their level), JsonUtility (public
// fields, through Newtonsoft.Json) and the script attributes.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception", exception);

        static void Write(string level, object message) => Console.WriteLine("[" + level + "] " + message);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also fills public properties and leaves private fields marked SerializeField
        /// unset, while Unity's JsonUtility reads only serializable fields, those private ones
        /// included.
        /// </summary>
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
