// Stand-in for the Unity engine: Time, Random, Debug, Input, Application and Screen on the simulated player.
using System;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.Now; } }

        /// <summary>Frame time times timeScale; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime { get { return Engine.InFixedStep ? Engine.FixedDeltaTime : Engine.DeltaTime; } }

        public static float unscaledDeltaTime { get { return Engine.UnscaledDeltaTime; } }

        public static float unscaledTime { get { return (float)Engine.RealNow; } }

        public static float fixedDeltaTime { get { return Engine.FixedDeltaTime; } }

        public static float timeScale
        {
            get { return Engine.TimeScale; }
            set { Engine.TimeScale = Math.Max(0f, value); }
        }

        public static float realtimeSinceStartup { get { return (float)Engine.RealNow; } }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random(Engine.RandomSeed);
        private static readonly object gate = new object();

        internal static void InitState(int seed)
        {
            lock (gate) generator = new System.Random(seed);
        }

        /// <summary>min inclusive, max exclusive (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (gate) return generator.Next(min, max);
        }

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value
        {
            get
            {
                lock (gate) return generator.Next(0, 16777217) / 16777216f;
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, while Unity gives false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Engine.Log("Log", Text(message)); }

        public static void LogWarning(object message) { Engine.Log("Warning", Text(message)); }

        public static void LogError(object message) { Engine.Log("Error", Text(message)); }

        /// <summary>
        /// The context is ignored here, unlike Unity, which links the message to that object.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            // Only the first stack frame is kept in the message, unlike Unity, which logs the
            // whole stack trace.
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Engine.Log("Exception", exception.GetType().FullName + ": " + exception.Message + (string.IsNullOrEmpty(at) ? string.Empty : " (" + at + ")"));
        }

        private static string Text(object message) { return message == null ? "Null" : message.ToString().Replace("\r", string.Empty).Replace("\n", " | "); }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStringFromException(object exception)
        {
            return exception is Exception e ? e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace : string.Empty;
        }
    }

    public static class Input
    {
        /// <summary>True during the frame after Engine.PressKey.</summary>
        public static bool GetKey(KeyCode key) { return Engine.KeysDown.Contains(key); }

        /// <summary>True during that frame unless the key was also held the frame before.</summary>
        public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key) && !Engine.KeysBefore.Contains(key); }
    }

    public static class Application
    {
        /// <summary>Engine.DataPath.</summary>
        public static string persistentDataPath { get { return Engine.DataPath; } }

        public static string loadedLevelName { get { return Engine.ActiveScene; } }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadSceneAsync(name); }

        /// <summary>
        /// The URL is recorded and logged, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        /// <summary>
        /// Only a flag is set, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
