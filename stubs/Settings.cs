// Stand-in for Unity's time, device and settings types (Time, PlayerPrefs in memory, Debug, Application, Screen,
// QualitySettings, RenderSettings, Input); not the engine. They keep what the scripts set so a run can read it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaled, fixedNow;
        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static float unscaledTime => (float)unscaled;

        internal static void Advance(float frameTime)
        {
            deltaTime = frameTime * timeScale;
            now += deltaTime;
            unscaled += frameTime;
        }

        /// <summary>Takes the next 0.02 s fixed step when game time has reached it; deltaTime reads 0.02 inside it and the frame's after.</summary>
        internal static bool NextFixedStep(float frameDeltaTime)
        {
            bool due = fixedNow + 0.02f <= now + 1e-5;
            if (due) fixedNow += 0.02f;
            deltaTime = due ? 0.02f : frameDeltaTime;
            return due;
        }

        internal static void Reset() { now = unscaled = fixedNow = 0; deltaTime = 0; timeScale = 1f; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the run, unlike Unity, which saves PlayerPrefs
        /// on the device between sessions.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>Messages are kept, not printed: <see cref="logs"/> has every line, <see cref="exceptions"/> what scripts threw.</summary>
    public static class Debug
    {
        public static readonly List<string> logs = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static void Log(object message) => logs.Add(message?.ToString());
        public static void LogWarning(object message) => logs.Add("Warning: " + message);
        public static void LogError(object message) => logs.Add("Error: " + message);

        public static void LogException(Exception exception)
        {
            exceptions.Add(exception);
            logs.Add("Exception: " + exception);
        }

        internal static void Reset() { logs.Clear(); exceptions.Clear(); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }

    public static class Application
    {
        /// <summary>Android unless the host sets another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// The URL is only recorded here, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);
        internal static void Reset() { platform = RuntimePlatform.Android; openedURLs.Clear(); Screen.Reset(); QualitySettings.Reset(); RenderSettings.fog = false; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Setting orientation only stores the value here, unlike Unity, where it rotates the
        /// screen on a device.
        /// </summary>
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        internal static void Reset()
        {
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }

    public static class QualitySettings
    {
        static int level;
        /// <summary>
        /// The index is stored as given and applyExpensiveChanges is ignored here, unlike Unity,
        /// which applies the level's quality settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static int GetQualityLevel() => level;
        internal static void Reset() => level = 0;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323, JoystickButton0 = 330 }

    /// <summary>The host presses and releases keys; each press or release counts for the next frame only.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static void PressKey(KeyCode key) => down.Add(key);
        public static void ReleaseKey(KeyCode key) => up.Add(key);
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() => EndFrame();
    }
}
