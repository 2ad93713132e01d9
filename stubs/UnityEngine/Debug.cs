// Stand-in for Unity's engine (Debug, Gizmos, Application.logMessageReceived's LogType): part of the stand-in,
// not Unity's code. Log goes to stdout; warnings, errors and exceptions go to stderr.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed class Debug
    {
        static readonly object s_Lock = new object();

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogException(Exception exception)
        {
            string stack = exception.InnerException == null ? exception.StackTrace : exception.StackTrace + "\n---> " + exception.InnerException;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, stack);
        }

        internal static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (PlayerLoop.ConsoleLog)
            lock (s_Lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else
                {
                    Console.Error.WriteLine(type + ": " + text);
                    if (!string.IsNullOrEmpty(stackTrace)) Console.Error.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(text, stackTrace ?? string.Empty, type);
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Both draw nothing in this stub, unlike Unity, where they draw lines in the Scene view
        /// when called from OnDrawGizmos or OnDrawGizmosSelected.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
