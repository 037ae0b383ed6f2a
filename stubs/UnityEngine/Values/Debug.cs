// Stand-in for UnityEngine.Debug: log lines go to standard error (and to Application.logMessageReceived).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text;
            string stackTrace = string.Empty;
            // Any exception, even one passed to Log, becomes its full type name and message. Unity
            // prints ToString for Log, and the short type name for LogException.
            if (message is Exception e)
            {
                text = e.GetType().FullName + ": " + e.Message;
                stackTrace = e.StackTrace ?? string.Empty;
            }
            else
            {
                text = message == null ? "Null" : message.ToString();
            }
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "Warning: "; break;
                case LogType.Error: prefix = "Error: "; break;
                case LogType.Assert: prefix = "Assert: "; break;
                case LogType.Exception: prefix = "Exception: "; break;
                default: prefix = string.Empty; break;
            }
            Console.Error.WriteLine(prefix + text);
            if (stackTrace.Length > 0)
                Console.Error.WriteLine(stackTrace);
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
