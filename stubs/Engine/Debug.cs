// Stand-in for Unity's Debug: Log writes the message to standard output, warnings and errors with a prefix.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert = 1, which this enum leaves out.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public class Debug
    {
        static readonly object gate = new object();

        static void Write(LogType type, string prefix, object message)
        {
            string s = message == null ? "Null" : message.ToString();
            lock (gate) Console.Out.WriteLine(prefix + s);
            Application.RaiseLog(s, "", type);
        }

        public static void Log(object message) { Write(LogType.Log, "", message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, "[Warning] ", message); }
        public static void LogError(object message) { Write(LogType.Error, "[Error] ", message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, "[Error] ", exception); }
    }
}
