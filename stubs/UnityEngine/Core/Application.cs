// Stand-in for Unity's Time, Application, Screen, SystemInfo and Debug: settings the host or a test sets; logs print to stdout.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// unscaledTime, unscaledDeltaTime and realtimeSinceStartup follow the scaled clock in this
        /// stub, unlike Unity, where they ignore timeScale. Their values part from Unity's whenever
        /// timeScale is not 1.
        /// </summary>
        public static float unscaledTime { get { return time; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// fixedTime is simply the frame time here, whereas Unity's advances in whole steps of
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        /// <summary>
        /// timeSinceLevelLoad is just time here, so it does not restart when a new scene begins, as
        /// Unity's does.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt * timeScale; time += deltaTime; }
        // Frames keep counting across resets, so state kept by frame number (input) never meets an old frame again.
        internal static void Reset() { time = 0f; deltaTime = 0f; timeScale = 1f; }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "town");
        public static string streamingAssetsPath { get; set; } = Path.Combine(Path.GetTempPath(), "town", "StreamingAssets");
        public static string dataPath { get { return Path.GetDirectoryName(streamingAssetsPath); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Town";
        public static bool HasProLicense() { return false; }
        /// <summary>
        /// Quit and OpenURL only log a line in this stub, where a Unity player closes or opens the
        /// link.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 440f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; } = true;
        public static bool supportsAccelerometer { get; set; } = true;
        public static bool supportsLocationService { get; set; } = true;
        public static string deviceUniqueIdentifier { get; set; } = "stand-in-device";
        public static string deviceModel { get; set; } = "stand-in";
        public static string operatingSystem { get; set; } = "Android OS (stand-in)";
        public static int systemMemorySize { get; set; } = 4096;
        public static bool supportsImageEffects { get; set; } = true;
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        private static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            // Listeners always get an empty stack trace in this stub, where Unity passes the call
            // stack of the log.
            Application.Raise(text, string.Empty, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// The line and ray calls draw nothing in this stub, and Break does not pause, where Unity
        /// draws in the Scene view and pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
