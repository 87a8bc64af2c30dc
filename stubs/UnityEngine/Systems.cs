// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs, Resources, scenes, input, screen and the
// platform services, reading this machine's settings from the environment variables the README lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message?.ToString() ?? "Null";
            EngineHost.Logged.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese, English }
    public enum KeyCode { None, Escape }

    public static class Application
    {
        public static string version => Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0.0";
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.s_DataPath ?? Environment.GetEnvironmentVariable("UNITY_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath; Save writes the file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Data;
        static Dictionary<string, object> Data { get { if (s_Data == null) Reload(); return s_Data; } }
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload()
        {
            s_Data = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                s_Data[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1]) : kv.Value[0] == "f" ? (object)float.Parse(kv.Value[1], System.Globalization.CultureInfo.InvariantCulture) : kv.Value[1];
        }

        /// <summary>
        /// Only an explicit Save writes the file here. Unity also saves PlayerPrefs when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var d = new Dictionary<string, string[]>();
            foreach (var kv in Data)
                d[kv.Key] = kv.Value is int i ? new[] { "i", i.ToString() } : kv.Value is float f ? new[] { "f", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) } : new[] { "s", (string)kv.Value };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }

        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetFloat(string key, float value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value; }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { Data.Remove(key); }
        public static void DeleteAll() { Data.Clear(); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => EngineHost.LoadAsset(path) as T;
        public static Object[] LoadAll(string path) => EngineHost.LoadAll(path);
        /// <summary>
        /// Does nothing here, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyUp(KeyCode key) => EngineHost.s_KeysUp.Contains(key);
    }

    /// <summary>UNITY_SCREEN as WIDTHxHEIGHT@DPI, 1080x1920@420 when unset.</summary>
    public static class Screen
    {
        static float[] Read()
        {
            string[] s = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1080x1920@420").Split('x', '@');
            return Array.ConvertAll(s, v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
        }
        public static int width => (int)Read()[0];
        public static int height => (int)Read()[1];
        public static float dpi => Read()[2];
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
    }

    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.Impl.LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
    }

    /// <summary>No Java VM here: a static call is written to the log.</summary>
    public class AndroidJavaClass
    {
        readonly string m_ClassName;
        public AndroidJavaClass(string className) { m_ClassName = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { EngineHost.s_PendingScene = sceneName; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated => false;
    }
}
