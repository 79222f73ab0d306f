// Stand-in for the Unity engine: asset objects (sprites, textures, materials, asset bundles).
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
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        /// <summary>Accepts any non-empty image data; nothing is decoded.</summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Material : Object
    {
        /// <summary>A placeholder material with that name.</summary>
        public Material(string contents)
        {
            name = contents;
        }

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        /// <summary>Shader values draw nothing here.</summary>
        public void SetFloat(string name, float value)
        {
        }
    }

    public sealed class AssetBundle : Object
    {
        private bool unloaded;

        private AssetBundle()
        {
        }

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

        public T LoadAsset<T>(string name) where T : Object { return unloaded ? null : Resources.Load<T>(name); }

        public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
    }
}
