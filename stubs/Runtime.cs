/* Stand-in for the engine's runtime services: Debug (to the console), Application, PlayerPrefs
   (kept in a text file, path from env var PLAYERPREFS_PATH, default "game.prefs"), Resources (the
   project's text tables, blank placeholders for art) and TextAsset. */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer, IPhonePlayer, Android
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always Android here, whereas Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Only raises Engine.QuitRequested and play goes on, whereas Unity's Quit closes the
        /// player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        /* The saved keys and values, one "key = value" a line, sorted by key (for the host). */
        public static string Dump()
        {
            Ready();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                lines.Add(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            }
            lines.Sort(StringComparer.Ordinal);
            return string.Join(Environment.NewLine, lines);
        }

        internal static void Load()
        {
            path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "game.prefs");
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3)
                {
                    continue;
                }
                string v = f[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
                values[f[1]] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        static void Ready()
        {
            if (path == null)
            {
                Load();
            }
        }

        static void Save()
        {
            Ready();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(kind + "\t" + kv.Key + "\t" + v.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"));
            }
            File.WriteAllLines(path, lines);
        }

        static T Get<T>(string key, T fallback)
        {
            Ready();
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        static void Set(string key, object value)
        {
            Ready();
            object old;
            if (!values.TryGetValue(key, out old) || !old.Equals(value))
            {
                values[key] = value;
                // Every changed value is written to the file at once, where Unity keeps changes in
                // memory until PlayerPrefs.Save or quit; setting the value already held skips the
                // write.
                Save();
            }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Get<object>(key, null) != null; }

        public static void DeleteAll()
        {
            Ready();
            values.Clear();
            Save();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /* Untyped loads are of the project's tables, else of animator controllers (the scripts'
           only other untyped loads). */
        public static Object Load(string path)
        {
            return Load(path, Table(path) != null ? typeof(TextAsset)
                : typeof(Object).Assembly.GetType("UnityEngine.RuntimeAnimatorController") ?? typeof(Object));
        }

        static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object found;
            if (loaded.TryGetValue(key, out found) && found != null)
            {
                return found;
            }
            string table = Table(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                found = table == null ? null : new TextAsset(File.ReadAllText(table));
            }
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                found = null;
            }
            else
            {
                // Any other type, sprites and clips included, gets a blank new instance for
                // whatever path is asked, cached by type and path. Unity returns null for a path
                // with no asset.
                found = (Object)Activator.CreateInstance(type);
            }
            if (found != null)
            {
                found.name = path;
                loaded[key] = found;
            }
            return found;
        }

        static string Table(string path)
        {
            foreach (string ext in new[] { ".csv", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
