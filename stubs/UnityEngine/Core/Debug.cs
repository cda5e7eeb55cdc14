// Stand-in for Unity's UnityEngine.Debug (engine code, not available here): log lines go to the host's StandIn.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always true in this stub, while Unity gives true only in the Editor and in
            // development builds.
            get { return true; }
        }

        public static void Log(object message)
        {
            StandIn.WriteLog(ToText(message));
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored here; Unity uses it to point at that object in the
            // Editor.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            StandIn.WriteLog("Warning: " + ToText(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            string text = "Error: " + ToText(message);
            StandIn.Errors.Add(text);
            StandIn.WriteLog(text);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            string text = "Exception: " + exception;
            StandIn.Errors.Add(text);
            StandIn.WriteLog(text);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here, unlike Unity, which shows them in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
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

        static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
