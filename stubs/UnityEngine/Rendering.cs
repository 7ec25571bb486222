// Stand-in for UnityEngine's rendering API (Unity engine): Texture, Texture2D, Sprite, Material, Renderer and
// its kinds, ParticleSystem, TextMesh. Written for this project. Nothing is drawn and the art is blank: these
// objects hold the values the game sets (material properties, colours, sprites, sizes), and a particle system
// plays for its duration in Time.time unless it loops.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // The screen is blank, and so are the pixels it gives.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>Takes the size from PNG data; false (texture unchanged) for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(sig)) return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        /// <summary>A real PNG of this size, every pixel transparent (the texture holds no pixels).</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", Bytes(width).Concat(Bytes(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            var rows = new byte[(width * 4 + 1) * height]; // filter byte 0 and RGBA 0 on each row
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(rows, 0, rows.Length);
            uint a = 1, b = 0;
            foreach (var x in rows) { a = (a + x) % 65521; b = (b + a) % 65521; }
            z.Write(Bytes((int)(b << 16 | a)), 0, 4);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
        static byte[] Bytes(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = type.Select(c => (byte)c).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
            }
            s.Write(Bytes(data.Length), 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(Bytes((int)~crc), 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        Sprite() { }
        /// <summary>Stand-in only: a blank sprite (with a blank 100x100 texture of the same name) for the host.</summary>
        public static Sprite CreateBlank(string name) { return new Sprite { name = name, texture = new Texture2D(100, 100) { name = name } }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        Material() { }
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            props = new Dictionary<string, object>(source.props);
            mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
        }
        /// <summary>Stand-in only: a blank material for the host's renderers.</summary>
        public static Material CreateBlank(string name) { return new Material { name = name }; }

        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color ? (Color)v : default(Color); }
        public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material[] shared;
        [NonSerialized] bool instanced;

        /// <summary>The materials as assigned (the host sets them); a renderer left without one has a blank material.</summary>
        public Material sharedMaterial
        {
            get { return Shared()[0]; }
            set { shared = new[] { value }; instanced = false; }
        }
        /// <summary>This renderer's own copies of its materials, made on first use, as Unity does.</summary>
        public Material material { get { return Own()[0]; } }
        public Material[] materials { get { return (Material[])Own().Clone(); } }

        Material[] Shared()
        {
            if (shared == null || shared.Length == 0) shared = new[] { Material.CreateBlank("Default-Material") };
            return shared;
        }
        Material[] Own()
        {
            if (!instanced) { shared = Shared().Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
            return shared;
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class ParticleSystem : Component
    {
        public float startSize = 1f;
        /// <summary>Set by the host as the effect's length (Unity's main module duration and looping).</summary>
        public float duration = 5f;
        public bool loop = true;
        [NonSerialized] bool playing;
        [NonSerialized] float started;

        public bool isPlaying { get { return playing && (loop || Time.time < started + duration); } }

        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                if (!p.isPlaying) { p.playing = true; p.started = Time.time; }
        }
    }
}
