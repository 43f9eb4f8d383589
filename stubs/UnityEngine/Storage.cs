// Stand-in for Unity's PlayerPrefs, Resources, TextAsset and ScreenCapture (no Unity engine here): a JSON prefs file, a registry of host-made assets, files beside the binaries.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Kept in &lt;persistentDataPath&gt;/PlayerPrefs.json, written on every change, read lazily.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Int = new Dictionary<string, int>();
            public Dictionary<string, string> String = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_Path;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (s_Store == null || s_Path != path)
                {
                    s_Path = path;
                    s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return s_Store;
            }
        }

        internal static void Unload()
        {
            s_Store = null;
            s_Path = null;
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllText(s_Path, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue) => Data.Int.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Data.String.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// The file is rewritten on every Set, unlike Unity, which holds changes in memory until
        /// Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Store d = Data; d.String.Remove(key); d.Int[key] = value; Write(); }
        public static void SetString(string key, string value) { Store d = Data; d.Int.Remove(key); d.String[key] = value ?? ""; Write(); }

        public static bool HasKey(string key) { Store d = Data; return d.Int.ContainsKey(key) || d.String.ContainsKey(key); }

        public static void Save() { Store d = Data; Write(); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text => m_Text;

        public override string ToString() => m_Text;
    }

    /// <summary>Assets registered by the host (no scene, no lifecycle, kept over scene loads); TextAssets also from Resources/&lt;path&gt;.json beside the binaries.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>();

        static string Key(string path) => path.Replace('\\', '/').Trim('/');

        /// <summary>A GameObject (or a component's object) becomes an asset; register a prefab before adding behaviours, or build it inside Engine.Build, so no Awake runs on it.</summary>
        public static void Register(string path, Object asset)
        {
            s_Registry[Key(path)] = asset;
            GameObject go = asset as GameObject ?? (asset as Component)?.m_GameObject;
            if ((object)go != null) Engine.MakeAsset(go);
        }

        internal static void Clear()
        {
            foreach (Object o in s_Registry.Values) o.m_Destroyed = true;
            s_Registry.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            if (s_Registry.TryGetValue(key, out Object asset) && asset != null)
            {
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                if (asset is Component c && systemTypeInstance == typeof(GameObject)) return c.m_GameObject;
                return null;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", key + ".json");
                // Only a .json file is tried; Unity's Resources.Load also finds text assets saved
                // with other extensions such as .txt and .bytes.
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(key) };
            }
            return null;
        }
    }

    /// <summary>No renderer: a capture writes a blank 1x1 PNG at the end of the next frame.</summary>
    public static class ScreenCapture
    {
        static readonly List<(string path, int frame)> s_Pending = new List<(string, int)>();

        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Console.Error.WriteLine("CaptureScreenshot: " + path);
            s_Pending.Add((path, Time.frameCount));
        }

        internal static void WritePending()
        {
            for (int i = 0; i < s_Pending.Count; i++)
            {
                if (s_Pending[i].frame >= Time.frameCount) continue;
                string path = s_Pending[i].path;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Every capture gets the same stored PNG, not the screen contents that Unity would
                // save.
                File.WriteAllBytes(path, BlankPng);
                s_Pending.RemoveAt(i--);
            }
        }

        internal static void Clear() => s_Pending.Clear();
    }
}
