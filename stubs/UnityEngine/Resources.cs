// Stand-in for Unity's assets: Resources.Load from the project's Resources/ folder (prefab text files, text
// assets, PNG/JPEG art), blank placeholders with the asked name for art that is missing, Texture2D over
// System.Drawing (PNG and JPEG), and sound components that play nothing.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Player.ResourcesPath, path);
            if (type == typeof(GameObject))
            {
                GameObject prefab;
                if (!prefabs.TryGetValue(path, out prefab) && File.Exists(file + ".prefab"))
                    prefabs[path] = prefab = Prefab.Load(file + ".prefab");
                return prefab;
            }
            string found = Directory.Exists(Path.GetDirectoryName(file))
                ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault(f => !f.EndsWith(".prefab"))
                : null;
            if (type == typeof(TextAsset))
                return found == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(found) };
            Object asset = Placeholder(type, Path.GetFileName(path));
            var texture = asset as Texture2D ?? (asset is Sprite ? ((Sprite)asset).texture : null);
            if (found != null && texture != null) texture.LoadImage(File.ReadAllBytes(found));
            return asset;
        }

        /// <summary>A blank asset with the asked name, for art that the project does not have.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite))
                return new Sprite { name = name, texture = new Texture2D(100, 100) { name = name } };
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(100, 100) { name = name };
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    /// <summary>A downloaded bundle file: the stand-in's server serves each one as a single picture.</summary>
    public class AssetBundle : Object
    {
        byte[] bytes;

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = path, bytes = File.ReadAllBytes(path) }; }

        public T LoadAsset<T>(string name) where T : Object
        {
            var texture = new Texture2D(2, 2) { name = name };
            if (!texture.LoadImage(bytes)) return null;
            return (T)(typeof(T) == typeof(Sprite) ? (Object)Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero) : texture);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        System.Drawing.Bitmap bitmap;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Decodes PNG or JPEG bytes; the texture takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                bitmap = new System.Drawing.Bitmap(new MemoryStream(data));
            }
            catch (ArgumentException)
            {
                return false;
            }
            width = bitmap.Width;
            height = bitmap.Height;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            (bitmap ?? new System.Drawing.Bitmap(Math.Max(1, width), Math.Max(1, height))).Save(stream, ImageFormat.Png);
            return stream.ToArray();
        }

        /// <summary>Reads the screen: the stand-in renders nothing, so the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    /// <summary>Plays nothing: the stand-in has no sound device.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }
}
