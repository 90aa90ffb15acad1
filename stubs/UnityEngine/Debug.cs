// Stand-in for the Unity engine: Debug, writing to the console; errors and exceptions are also counted for tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the last Clear: what Unity's console would show in red.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>When false, plain logs and warnings are not printed.</summary>
        public static bool Verbose = Environment.GetEnvironmentVariable("C5_VERBOSE") == "1";

        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message)
        {
            lock (Errors) Errors.Add(message?.ToString());
            Console.Error.WriteLine("error: " + message);
        }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { LogError(e); }
    }
}
