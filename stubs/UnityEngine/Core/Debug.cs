// Stand-in for Unity's Debug: log lines go to standard output and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        internal static void Write(LogType type, string message, string stackTrace = "")
        {
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            Console.Out.WriteLine(prefix + message);
            Application.Logged(message, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        /// <summary>
        /// The message is the whole ToString, stack trace included, while Unity's log callback gets
        /// only "Type: message".
        /// </summary>
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? ""); }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
