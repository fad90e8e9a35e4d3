// Stand-in for UnityEngine (Unity engine): Debug logging (to the console and Application.logMessageReceived); drawing does nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Sends every log, warning, error, assertion and format call to one static Logger and ignores
    /// every context argument; the Break and Draw methods have empty bodies.
    /// </summary>
    public static class Debug
    {
        private static readonly ILogger s_logger = new Logger();

        public static ILogger unityLogger
        {
            get { return s_logger; }
        }

        [Obsolete("Debug.logger is obsolete. Please use Debug.unityLogger instead (UnityUpgradable) -> unityLogger")]
        public static ILogger logger
        {
            get { return s_logger; }
        }

        /// <summary>
        /// Always false here, unlike Unity, which returns true in development builds.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message)
        {
            s_logger.Log(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            s_logger.Log(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            s_logger.Log(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            s_logger.Log(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            s_logger.Log(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            s_logger.Log(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            s_logger.LogException(exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            s_logger.LogException(exception);
        }

        public static void LogFormat(string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Log, format, args);
        }

        public static void LogFormat(Object context, string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Log, format, args);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Warning, format, args);
        }

        public static void LogWarningFormat(Object context, string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Warning, format, args);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Error, format, args);
        }

        public static void LogErrorFormat(Object context, string format, params object[] args)
        {
            s_logger.LogFormat(LogType.Error, format, args);
        }

        public static void LogAssertion(object message)
        {
            s_logger.Log(LogType.Assert, message);
        }

        /// <summary>
        /// Unity marks the Assert overloads conditional on UNITY_ASSERTIONS, so they vanish from
        /// builds without it; here they always run.
        /// </summary>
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

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                s_logger.Log(LogType.Assert, message);
            }
        }

        public static void Break()
        {
        }

        public static void ClearDeveloperConsole()
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
        }
    }
}
