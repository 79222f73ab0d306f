// Stand-in for the Unity engine: asset objects (sprites, textures, materials, audio clips, asset bundles).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        /// <summary>A blank placeholder sprite for the host.</summary>
        public static Sprite Create(string name) { return new Sprite { name = name }; }

        /// <summary>One unit square.</summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Accepts any non-empty image data; nothing is decoded.</summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>A placeholder material with that name.</summary>
        public Material(string contents)
        {
            name = contents;
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.floats = new Dictionary<string, float>(floats);
            return copy;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public bool unloaded { get; private set; }

        /// <summary>A bundle for an existing file; its assets are the prefabs registered with the engine.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
        }

        public Object LoadAsset(string name) { return unloaded ? null : Resources.Load(name); }

        public T LoadAsset<T>(string name) where T : Object { return unloaded ? null : Resources.Load<T>(name); }

        public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
    }
}
