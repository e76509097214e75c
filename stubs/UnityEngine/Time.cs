// Stand-in of the Unity engine: Time (a clock the frame loop advances) and Debug (to the console).
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// fixedTime just mirrors time here, unlike Unity, where it advances in fixedDeltaTime
        /// steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeScale
        {
            get { return s_timeScale; }
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); s_timeScale = value; }
        }
        internal static float fixedDeltaTime = 0.02f;
        internal static int frameCount;

        /// <summary>One frame of dt seconds (the host chooses the step; no maximum-delta clamp).</summary>
        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // realtimeSinceStartup advances by the dt the host passes in and resets with
            // ResetClock, unlike Unity, where it follows wall-clock time.
            realtimeSinceStartup += dt;
            deltaTime = dt * s_timeScale;
            time += deltaTime;
            smoothDeltaTime = smoothDeltaTime == 0f ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }
        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0; s_timeScale = 1f;
        }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly object s_lock = new object();

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_lock)
            {
                if (type == LogType.Log) Console.Out.WriteLine(text);
                else Console.Error.WriteLine("[" + type + "] " + text);
            }
            Application.RaiseLog(text, type == LogType.Exception ? (message as Exception)?.StackTrace ?? "" : "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }
}
