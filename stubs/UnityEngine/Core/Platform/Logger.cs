// Stand-in for UnityEngine (Unity engine): ILogger/Logger behind Debug.unityLogger (logEnabled, filterLogType).
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }

        LogType filterLogType { get; set; }

        bool IsLogTypeAllowed(LogType logType);

        void Log(LogType logType, object message);

        void Log(object message);

        void LogWarning(string tag, object message);

        void LogError(string tag, object message);

        void LogException(Exception exception);

        void LogFormat(LogType logType, string format, params object[] args);
    }

    /// <summary>
    /// Unlike Unity's Logger, which passes messages to an ILogHandler given to its constructor,
    /// this one has no handler and writes straight to LogSink.
    /// </summary>
    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public LogType filterLogType { get; set; } = LogType.Log;

        // Lower LogType values are more severe; Exception always passes.
        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled)
            {
                return false;
            }
            return logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType;
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType))
            {
                LogSink.Write(logType, LogSink.Text(message), null);
            }
        }

        public void Log(object message)
        {
            Log(LogType.Log, message);
        }

        public void LogWarning(string tag, object message)
        {
            Log(LogType.Warning, tag + ": " + LogSink.Text(message));
        }

        public void LogError(string tag, object message)
        {
            Log(LogType.Error, tag + ": " + LogSink.Text(message));
        }

        public void LogException(Exception exception)
        {
            if (logEnabled && exception != null)
            {
                LogSink.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
            }
        }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType))
            {
                LogSink.Write(logType, string.Format(format, args), null);
            }
        }
    }
}
