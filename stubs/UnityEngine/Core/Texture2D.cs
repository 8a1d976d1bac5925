// Stand-in for Unity's Texture2D: keeps its pixels; LoadImage reads a PNG's or JPEG's size, EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        private Color32[] _pixels = new Color32[0];
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { this.format = format; }

        public bool Resize(int w, int h) { width = w; height = h; _pixels = new Color32[Math.Max(0, w * h)]; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool hasMipMap) { format = f; return Resize(w, h); }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            if (!ReadSize(data, out w, out h)) { Resize(8, 8); return false; }
            // Only the width and height are read from the image, and the pixels are left zeroed
            // (transparent black). Unity instead decodes the image into the texture.
            Resize(w, h);
            return true;
        }
        private static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1], len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; return true; }
                    i += 2 + len;
                }
            }
            return false;
        }

        public Color GetPixel(int x, int y) { return _pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color c) { _pixels[Index(x, y)] = c; }
        private int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
        public Color[] GetPixels() { return Array.ConvertAll(_pixels, p => (Color)p); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors) { for (int i = 0; i < _pixels.Length && i < colors.Length; i++) _pixels[i] = colors[i]; }
        public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length)); }
        /// <summary>
        /// Returns a zeroed buffer of four bytes per pixel, whatever the pixels hold. Unity returns
        /// the texture's actual data.
        /// </summary>
        public byte[] GetRawTextureData() { return new byte[_pixels.Length * 4]; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// makeNoLongerReadable is ignored here, so the pixels stay readable. In Unity, a texture
        /// made unreadable this way can no longer be read from script.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>No renderer: the read area stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>
        /// Both JPG overloads return PNG bytes and ignore the quality, unlike Unity, which encodes
        /// a JPEG.
        /// </summary>
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { var p = _pixels[y * width + x]; raw.Write(new[] { p.r, p.g, p.b, p.a }, 0, 4); }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", Zlib(raw.ToArray()));
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        private static byte[] Zlib(byte[] data)
        {
            var o = new MemoryStream();
            o.WriteByte(0x78); o.WriteByte(0x01);
            using (var d = new DeflateStream(o, CompressionLevel.Optimal, true)) d.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (var x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
            var tail = new byte[4]; BigEndian(tail, 0, (b << 16) | a);
            o.Write(tail, 0, 4);
            return o.ToArray();
        }
        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4]; BigEndian(head, 0, (uint)data.Length); s.Write(head, 0, 4);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0); Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            var crc = new byte[4]; BigEndian(crc, 0, Crc(body)); s.Write(crc, 0, 4);
        }
        private static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (var x in data) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
            return c ^ 0xFFFFFFFF;
        }
        private static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        /// <summary>No GPU: a blank texture of the asked size stands for the native one.</summary>
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height, format, mipChain, linear);
        }
        public void UpdateExternalTexture(IntPtr nativeTex) { }
        /// <summary>
        /// Always zero here, unlike Unity, which returns the native graphics resource handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }

        /// <summary>
        /// whiteTexture and blackTexture each return a new 4x4 texture of zeroed (transparent
        /// black) pixels on every access. Unity's textures are actually white and black.
        /// </summary>
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
    }
}
