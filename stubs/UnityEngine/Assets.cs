/*
 * Stand-in for Unity's asset types: sprites, textures, audio clips and fonts. Nothing is drawn or
 * heard; a texture keeps its image bytes and reads its size from the PNG header, a sprite
 * keeps its rectangle on the texture. Blank ones (as Resources hands out) are made without
 * arguments. Also the Android bridge, which only answers with defaults: the desktop player never
 * reaches it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public sealed class Texture2D : Object
    {
        private byte[] mImage;

        private Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }

        /// <summary> Takes the size of a PNG image and keeps its bytes; other data gives false. </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !PngSize(data, out w, out h)) return false;
            width = w;
            height = h;
            mImage = (byte[])data.Clone();
            return true;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary> The loaded PNG as it came; any other texture as a PNG of its size with clear pixels. </summary>
        public byte[] EncodeToPNG()
        {
            int w, h;
            if (mImage != null && PngSize(mImage, out w, out h)) return (byte[])mImage.Clone();
            return BlankPng(width, height);
        }

        private static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; ++i) v = (v << 8) | b[at + i];
            return v;
        }

        private static bool PngSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length < 24 || b[0] != 0x89 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return false;
            w = BigEndian(b, 16, 4);
            h = BigEndian(b, 20, 4);
            return true;
        }

        private static byte[] BlankPng(int w, int h)
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] header = new byte[13];
                Put(header, 0, w);
                Put(header, 4, h);
                header[8] = 8;  // bits per sample
                header[9] = 6;  // RGBA
                Chunk(png, "IHDR", header);
                using (MemoryStream raw = new MemoryStream())
                {
                    using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                    {
                        byte[] row = new byte[1 + w * 4];  // filter byte, then clear pixels
                        for (int y = 0; y < h; ++y) z.Write(row, 0, row.Length);
                    }
                    Chunk(png, "IDAT", raw.ToArray());
                }
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void Put(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            Put(b, 0, data.Length);
            for (int i = 0; i < 4; ++i) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8 + data.Length; ++i)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; ++k) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            Put(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D mTexture;
        private Rect mRect = new Rect(0f, 0f, 100f, 100f);
        private Vector2 mPivot = new Vector2(0.5f, 0.5f);
        private float mPixelsPerUnit = 100f;

        private Sprite() { }

        internal Texture2D texture { get { return mTexture; } }
        internal Rect rect { get { return mRect; } }
        internal float pixelsPerUnit { get { return mPixelsPerUnit; } }

        /// <summary> The sprite's extent in world units, around its pivot. </summary>
        public Bounds bounds
        {
            get
            {
                float w = mRect.width / mPixelsPerUnit, h = mRect.height / mPixelsPerUnit;
                return new Bounds(new Vector3((0.5f - mPivot.x) * w, (0.5f - mPivot.y) * h, 0f), new Vector3(w, h, 0f));
            }
        }

        /// <summary> A sprite over a part of a texture; the pivot is relative to that part (0..1). </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.mTexture = texture;
            s.mRect = rect;
            s.mPivot = pivot;
            s.mPixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary> How long a clip plays; a blank clip holds no samples, so it stands for one second. </summary>
        internal const float BlankLength = 1f;

        private AudioClip() { }

        public float length { get; internal set; } = BlankLength;

        internal static AudioClip Blank(string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public sealed class Font : Object
    {
        private static string[] sInstalled;

        private Font() { }

        /// <summary> The font files found in this computer's font folders, by name. </summary>
        public static string[] GetOSInstalledFontNames()
        {
            if (sInstalled != null) return sInstalled;
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string[] folders =
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".local/share/fonts"), Path.Combine(home, ".fonts"),
                "/Library/Fonts", "/System/Library/Fonts",
            };
            EnumerationOptions all = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true };
            HashSet<string> extensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".ttf", ".otf", ".ttc" };
            List<string> names = new List<string>();
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) continue;
                foreach (string file in Directory.EnumerateFiles(folder, "*", all))
                {
                    if (extensions.Contains(Path.GetExtension(file))) names.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            sInstalled = names.Distinct().OrderBy(n => n, StringComparer.Ordinal).ToArray();
            return sInstalled;
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font font = new Font();
            font.name = fontname;
            return font;
        }
    }

    public class GUIStyle
    {
    }

    public delegate void AndroidJavaRunnable();

    /// <summary> A Java object on Android; elsewhere calls do nothing and give default values. </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
