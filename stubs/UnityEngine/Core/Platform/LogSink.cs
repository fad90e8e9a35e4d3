// Stand-in for UnityEngine (Unity engine): where log lines go: the console and Application.logMessageReceived (internal).
using System;

namespace UnityEngine
{
    internal static class LogSink
    {
        [ThreadStatic]
        private static bool t_inHandler;

        internal static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        internal static void Write(LogType type, string text, string stackTrace)
        {
            if (stackTrace == null)
            {
                stackTrace = "";
            }
            string prefix = type == LogType.Log ? "" : "[" + type + "] ";
            try
            {
                if (type == LogType.Log)
                {
                    Console.Out.WriteLine(prefix + text);
                }
                else
                {
                    Console.Error.WriteLine(prefix + text + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
                }
            }
            catch (Exception)
            {
            }
            if (t_inHandler)
            {
                return;
            }
            t_inHandler = true;
            try
            {
                Application.RaiseLog(text, stackTrace, type, PlayerLoop.IsMainThread);
            }
            finally
            {
                t_inHandler = false;
            }
        }
    }
}
