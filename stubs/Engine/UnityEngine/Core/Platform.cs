// Stand-in for UnityEngine's Time, Application, PlayerPrefs, Debug, Input, KeyCode, Screen, QualitySettings and ScreenCapture (Unity engine), driven by Host.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// realtimeSinceStartup advances by the simulated step rather than by wall-clock time as in
        /// Unity, and deltaTime is never capped by a maximum delta time.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; deltaTime = dt * timeScale;
            time += deltaTime; timeSinceLevelLoad += deltaTime;
            unscaledTime += dt; realtimeSinceStartup += dt;
        }
        internal static void Clear() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0; frameCount = 0; timeScale = 1; }
    }

    public static class Application
    {
        static string pdp;
        public static string persistentDataPath { get => pdp ??= Path.Combine(Path.GetTempPath(), "UnityEngine.StandIn"); internal set => pdp = value; }
        /// <summary>
        /// These are fixed values, unlike Unity, where they depend on running in the Editor and in
        /// Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.quit = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> map;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> M => map ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        internal static void Clear() => map = null;
        /// <summary>
        /// Every set writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Put(string key, object v) { M[key] = v; Save(); }

        public static void SetInt(string key, int value) => Put(key, (long)value);
        public static void SetFloat(string key, float value) => Put(key, (double)value);
        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => M.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => M.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => M.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void DeleteAll() { M.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(M));
        }
    }

    public static class Debug
    {
        static void Write(string s) { if (!Host.Quiet) Console.Error.WriteLine(s); }
        public static void Log(object message) => Write(message?.ToString());
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) { Host.Errors.Add(message?.ToString()); Write("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) { Host.Errors.Add(exception.ToString()); Write("Exception: " + exception); }
    }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        internal static void Press(KeyCode key) => pending.Add(key);
        internal static void Next() { down = pending; pending = new HashSet<KeyCode>(); }
        internal static void Clear() { pending.Clear(); down.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// fullscreen is ignored and the size changes at once, whereas Unity applies a resolution
        /// switch when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Clear() => SetResolution(1920, 1080, true);
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, 5);
        internal static void Clear() => level = 3;
    }

    public static class ScreenCapture
    {
        static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// Writes the same embedded PNG bytes every time and ignores superSize, while Unity
        /// captures the rendered frame.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var p = Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(p));
            File.WriteAllBytes(p, png);
        }
    }
}
