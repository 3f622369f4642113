// Stand-in for the Unity engine (UnityEngine): Debug and its logger; every message is one line on
// standard output.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }

        void Log(LogType logType, object message);
    }

    internal sealed class ConsoleLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public void Log(LogType logType, object message)
        {
            if (!logEnabled)
            {
                return;
            }
            string text = message == null ? "Null" : message.ToString();
            string prefix = logType == LogType.Log ? "" : logType + ": ";
            // Line breaks turn into " | " so every message fits on one line; Unity keeps
            // multi-line messages as they are.
            Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
        }
    }

    public static class Debug
    {
        private static readonly ConsoleLogger s_logger = new ConsoleLogger();

        public static ILogger unityLogger { get { return s_logger; } }

        public static void Log(object message) { s_logger.Log(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { s_logger.Log(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { s_logger.Log(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { s_logger.Log(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { s_logger.Log(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { s_logger.Log(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { s_logger.Log(LogType.Exception, exception); }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                s_logger.Log(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                s_logger.Log(LogType.Assert, message);
            }
        }

        internal static void ResetLogger()
        {
            s_logger.logEnabled = true;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
