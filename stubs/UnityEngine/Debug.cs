// Stand-in for Unity's UnityEngine.Debug (engine code): log lines to standard output; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Host-facing: raised with every line logged.</summary>
        public static event Action<string> Logged;

        static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Logged?.Invoke(line);
        }
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(Text(message));
        /// <summary>
        /// The context object is dropped here, while Unity keeps it with the log entry so the
        /// editor can select that object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("Error: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0F, bool depthTest = true) { }
        public static void Break() { }
    }
}
