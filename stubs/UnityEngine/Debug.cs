// Stand-in for the Unity engine: the log, one line each on standard output.
namespace UnityEngine
{
    using System;

    public static class Debug
    {
        /// <summary>
        /// Every line also goes here, so a test can read what the game logged.
        /// </summary>
        public static event Action<string> logged;

        private static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString()).Replace("\n", " ");
            Console.Out.WriteLine(line);
            if (logged != null)
            {
                logged(line);
            }
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
    }
}
