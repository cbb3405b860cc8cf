// Stand-in for Unity's platform services: the simulated clock (Time), logging (Debug),
// Application, Screen, Input (no keys), SystemInfo, PlayerPrefs (one JSON file under
// GAME_SAVE_DIR) and Resources (files of src/Resources copied to the output, looked up
// ignoring case).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Real;
        static float s_Delta;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)s_Time;
        public static float deltaTime => s_Delta;
        public static float realtimeSinceStartup => (float)s_Real;

        internal static void Advance(double step)
        {
            s_Delta = (float)(step * timeScale);
            s_Time += step * timeScale;
            s_Real += step;
        }

        internal static void ResetClock()
        {
            s_Time = s_Real = 0; s_Delta = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => StandIn.Output(message?.ToString());
        public static void LogWarning(object message) => StandIn.Output("Warning: " + message);
        public static void LogError(object message)
        {
            StandIn.Errors.Add(message?.ToString());
            StandIn.Output("Error: " + message);
        }
        public static void LogException(Exception e)
        {
            StandIn.Errors.Add(e.ToString());
            StandIn.Output("Exception: " + e);
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => StandIn.Output("[OpenURL] " + url);
        public static void Quit()
        {
            StandIn.Output("[Application.Quit]");
            StandIn.QuitRequested = true;
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        public static float dpi => 160f;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class SystemInfo
    {
        // One id per save folder: each GAME_SAVE_DIR is one device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(PlayerPrefs.SaveDir, "device-id");
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Dir;
        // The folder is read once a launch (StandIn.Reset), so a launch keeps writing where it began.
        internal static string SaveDir
        {
            get
            {
                if (s_Dir != null) return s_Dir;
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-save");
                Directory.CreateDirectory(dir);
                return s_Dir = dir;
            }
        }
        static string FilePath => Path.Combine(SaveDir, "prefs.json");

        internal static void Reload() { s_Values = null; s_Dir = null; }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Find(path);
            if (file == null) return null;
            if (typeof(GameObject).IsAssignableFrom(systemTypeInstance))
            {
                if (!s_Loaded.TryGetValue(path, out var go) || go == null) s_Loaded[path] = go = StandIn.Prefab(Path.GetFileNameWithoutExtension(file));
                return go;
            }
            var asset = new TextAsset { text = File.ReadAllText(file) };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // Resolves "CSV/HERO_EXP" against the Resources folder, ignoring case and extension.
        static string Find(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length && dir != null; i++)
            {
                if (!Directory.Exists(dir)) return null;
                if (i < parts.Length - 1)
                    dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                else
                    return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return null;
        }
    }
}
