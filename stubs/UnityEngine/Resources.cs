// Stand-in for the Unity engine: Resources (registered prefab builders, registered sprites, text files) and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>A registered prefab asset, a registered sprite, or a text file in Engine.ResourceFolders; else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            GameObject prefab = Prefab(path);
            if (prefab != null && type.IsInstanceOfType(prefab)) return prefab;
            if (type.IsAssignableFrom(typeof(Sprite)))
            {
                Sprite sprite = RegisteredSprite(path);
                if (sprite != null) return sprite;
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) return Text(path);
            return null;
        }

        /// <summary>The sprites registered for the folder (when the type admits sprites); else an empty array.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            string folder = path?.TrimEnd('/');
            // Only registered sprites are gathered, so text files in the folder are never
            // returned, unlike Unity's LoadAll, which returns every asset of the type in the
            // folder.
            if ((systemTypeInstance ?? typeof(Object)).IsAssignableFrom(typeof(Sprite)) && folder != null && Engine.SpriteFolders.TryGetValue(folder, out List<string> names))
            {
                foreach (string n in names) found.Add(SpriteAsset(folder + "/" + n, n));
            }
            return found.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here, and every asset stays cached in Engine.LoadedAssets, unlike
        /// Unity, which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

        private static GameObject Prefab(string path)
        {
            if (!Engine.Prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
            string key = "prefab:" + path;
            if (Engine.LoadedAssets.TryGetValue(key, out Object cached) && cached) return (GameObject)cached;
            GameObject asset = null;
            Engine.BuildingAsset++;
            try
            {
                asset = build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.BuildingAsset--;
            }
            if (asset != null) Engine.LoadedAssets[key] = asset;
            return asset;
        }

        private static Sprite RegisteredSprite(string path)
        {
            string trimmed = path.TrimEnd('/');
            if (Engine.SpriteFolders.TryGetValue(trimmed, out List<string> names) && names.Count > 0)
            {
                return SpriteAsset(trimmed + "/" + names[0], names[0]);
            }
            int slash = trimmed.LastIndexOf('/');
            string folder = slash < 0 ? string.Empty : trimmed.Substring(0, slash);
            string name = trimmed.Substring(slash + 1);
            if (Engine.SpriteFolders.TryGetValue(folder, out names) && names.Contains(name)) return SpriteAsset(trimmed, name);
            return null;
        }

        private static Sprite SpriteAsset(string path, string name)
        {
            string key = "sprite:" + path;
            if (!Engine.LoadedAssets.TryGetValue(key, out Object cached)) Engine.LoadedAssets[key] = cached = Sprite.Create(name);
            return (Sprite)cached;
        }

        private static TextAsset Text(string path)
        {
            string key = "text:" + path;
            if (Engine.LoadedAssets.TryGetValue(key, out Object cached)) return (TextAsset)cached;
            string dir = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileName(path);
            foreach (string folder in Engine.ResourceFolders.ToArray())
            {
                string full = Path.Combine(folder, dir);
                if (!Directory.Exists(full)) continue;
                foreach (string file in Directory.GetFiles(full))
                {
                    if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
                    if (Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) continue;
                    var asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
                    Engine.LoadedAssets[key] = asset;
                    return asset;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        /// <summary>The file as UTF-8 text (a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder
    {
    }
}
