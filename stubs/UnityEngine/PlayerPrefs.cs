// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json in Engine.DataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object gate = new object();
        private static Store store;
        private static string storePath;

        private static string FilePath { get { return string.IsNullOrEmpty(Engine.DataPath) ? null : Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        /// <summary>The values, read from the file on first use after DataPath is set or changed.</summary>
        private static Store Values()
        {
            string path = FilePath;
            if (store != null && storePath == path) return store;
            storePath = path;
            store = null;
            if (path != null && File.Exists(path))
            {
                try
                {
                    store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                }
                catch (JsonException e)
                {
                    Debug.LogException(e);
                }
            }
            store ??= new Store();
            return store;
        }

        private static void Write()
        {
            if (storePath == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            File.WriteAllText(storePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        private static void Change(string key, object value)
        {
            lock (gate)
            {
                Store s = Values();
                s.Ints.Remove(key);
                s.Strings.Remove(key);
                if (value is int i) s.Ints[key] = i;
                else if (value is string str) s.Strings[key] = str;
                // The file is rewritten on every SetInt or SetString, unlike Unity, which keeps
                // changes in memory until PlayerPrefs.Save or quit.
                Write();
            }
        }

        internal static void ClearCache()
        {
            lock (gate) store = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (gate) return Values().Ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (gate) return Values().Strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Change(key, value); }

        public static void SetString(string key, string value) { Change(key, value ?? string.Empty); }
    }
}
