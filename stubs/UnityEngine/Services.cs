// Stand-in for the engine's services: Debug (standard output, one line each), PlayerPrefs (a JSON file
// under Application.persistentDataPath), Application (paths, Quit), Screen, Display, SleepTimeout and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();

        /// <summary>Every line logged, for tests that read what the program said; the host prints them too.</summary>
        public static event Action<LogType, string> Logged;

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            text = text.Replace("\r", "").Replace("\n", " | ");
            string prefix = type == LogType.Log ? "" : type.ToString().ToUpperInvariant() + ": ";
            lock (gate)
            {
                if (!Quiet) Console.Out.WriteLine(prefix + text);
            }
            Logged?.Invoke(type, text);
        }

        /// <summary>Tests may silence the standard output.</summary>
        public static bool Quiet { get; set; }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                // The data folder may change between tests; the file is read again when it does.
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Put(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out int i) ? i : (int)v.GetDouble()) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    public static class Application
    {
        /// <summary>From APP_DATA_DIR when it is set (tests and tries use a fresh folder), else a folder under the home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "golf-monitor");
                Directory.CreateDirectory(dir);
                return dir.Replace('\\', '/');
            }
        }

        /// <summary>StreamingAssets beside the running program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/');

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');

        public static string temporaryCachePath
        {
            get { string d = Path.Combine(Path.GetTempPath(), "golf-monitor-cache"); Directory.CreateDirectory(d); return d; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Player.Quit();
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }


    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; }
    }

    /// <summary>The one display of this host, the size of the screen.</summary>
    public class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays { get; } = { main };
        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
    }

    /// <summary>No asset is bundled: each load gives a blank asset of the asked type, named after its path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type) => Placeholders.BlankAsset(type, Path.GetFileName(path));

    }
}
