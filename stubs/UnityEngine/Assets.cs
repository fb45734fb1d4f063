// Stand-in for Resources and the asset types it gives: files under the Resources folder beside the
// program, by path without extension. .json/.txt are TextAssets, .png Sprites (named by the file, sized
// from the PNG header at 100 pixels a unit), .wav/.ogg/.mp3 AudioClips, .prefab GameObjects, and any
// other kind is read from a JSON file (.asset) into its fields. Missing gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string[] Extensions(Type t) =>
            t == typeof(TextAsset) ? new[] { ".json", ".txt" } :
            t == typeof(Sprite) || t == typeof(Texture2D) ? new[] { ".png" } :
            t == typeof(AudioClip) ? new[] { ".wav", ".ogg", ".mp3" } :
            t == typeof(GameObject) ? new[] { ".prefab" } : new[] { ".asset" };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out var hit)) return hit;
            var file = Extensions(systemTypeInstance).Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            var asset = FromBytes(File.ReadAllBytes(file), systemTypeInstance);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return cache[(path, systemTypeInstance)] = asset;
        }

        internal static Object FromBytes(byte[] data, Type type)
        {
            if (type == typeof(Texture2D) || type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                return type == typeof(Texture2D) ? tex : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(AudioClip)) return AudioClip.FromFile(data);
            var text = Encoding.UTF8.GetString(data);
            if (type == typeof(TextAsset)) return new TextAsset(text);
            if (type == typeof(GameObject)) return Serializer.ReadPrefab(text);
            return (Object)Serializer.ReadAsset(text, type);
        }

        /// <summary>
        /// Unlike Unity, which frees unused assets over later frames, this returns an operation
        /// that is already finished. It also leaves the Load cache alone, so later loads give back
        /// the same objects.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object
    {
        [NonSerialized] byte[] png;
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes a PNG: its size from the header. Other data is refused, leaving the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG data and fills the pixels. Here nothing is
            // decoded: a PNG only sets the size and keeps the bytes, and JPG data returns false.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }

        /// <summary>The loaded PNG, or a transparent PNG of this size for a texture made empty.</summary>
        public byte[] EncodeToPNG()
        {
            if (png != null) return png;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 4]);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            Big(ihdr, width); Big(ihdr, height); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(ms, "IHDR", ihdr.ToArray());
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Big(Stream s, int v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });

        static void Chunk(Stream s, string type, byte[] data)
        {
            Big(s, data.Length);
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Big(s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        /// <summary>
        /// This is fixed at 100 here, whatever the sprite's import settings, whereas Unity takes it
        /// from the import or from Create.
        /// </summary>
        public float pixelsPerUnit => 100;
        /// <summary>The size in world units.</summary>
        public Vector2 size => new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);

        /// <summary>
        /// Unlike Unity, the pivot argument is ignored and the texture is not kept, so only the
        /// rect and the name carry over.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.ints) ints[kv.Key] = kv.Value;
        }
        Material() { }
        internal Material(string name) { this.name = name; }
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => vertices.Length;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
