// Stand-in for the Unity engine: Debug and its logger, writing to standard error and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        void Log(string tag, object message);
    }

    public class Logger : ILogger
    {
        public void Log(string tag, object message) => Debug.Write(LogType.Log, tag + ": " + message);
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        internal static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            Console.Error.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + (message is Exception ? message.ToString() : text));
            // Only exceptions carry a stack trace to the listeners here; other messages pass an
            // empty one, while Unity passes the calling stack.
            Application.OnLog(text, (message as Exception)?.StackTrace ?? "", type);
        }
    }
}
