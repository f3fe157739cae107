// Stand-in for Unity's textures and sprites: sizes and settings kept, Texture2D keeps its pixels and reads/writes real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        /// <summary>
        /// mipChain and linear are ignored here, so the texture has no mip levels, whereas Unity
        /// allocates mipmaps and uses linear color space when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            SetSize(width, height);
        }

        void SetSize(int w, int h)
        {
            base.width = Math.Max(0, w);
            base.height = Math.Max(0, h);
            pixels = new Color[base.width * base.height];
        }

        public override int width { get { return base.width; } set { } }
        public override int height { get { return base.height; } set { } }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                return ((v % size) + size) % size;
            }
            return Math.Clamp(v, 0, size - 1);
        }

        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? Color.clear : pixels[Wrap(y, height) * width + Wrap(x, width)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Writes black into the destination area instead of copying from the active render target
        /// as Unity does; recalculateMipMaps is ignored.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    SetPixel(destX + i, destY + j, Color.black);
                }
            }
        }

        /// <summary>
        /// Only PNG is understood here, so JPG data gives false, while Unity decodes both; a PNG
        /// that is not 8-bit or is interlaced still returns true with the new size but all pixels
        /// clear.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            var png = Png.Decode(data);
            if (png == null)
            {
                return false;
            }
            SetSize(png.Item1, png.Item2);
            if (png.Item3 != null)
            {
                pixels = png.Item3;
            }
            return true;
        }

        public byte[] EncodeToPNG() { return Png.Encode(width, height, pixels, format != TextureFormat.RGB24); }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        bool created;
        bool inUse;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool autoGenerateMips { get; set; } = true;

        /// <summary>
        /// Only sets a flag in this stub; Unity allocates the hardware texture.
        /// </summary>
        public bool Create() { return created = true; }
        public void Release() { created = false; }
        public bool IsCreated() { return created; }

        /// <summary>
        /// readWrite is ignored when matching a pooled texture, and pooled textures are never
        /// destroyed here, unlike Unity, which frees temporaries unused for a few frames.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            RenderTexture rt = pool.Find(r => !r.inUse && r.width == width && r.height == height && r.depth == depthBuffer && r.format == format && r.antiAliasing == antiAliasing && r);
            if (rt == null)
            {
                rt = new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing, name = "TempBuffer " + pool.Count };
                pool.Add(rt);
            }
            rt.inUse = true;
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                temp.inUse = false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }

        /// <summary>
        /// extrude and meshType are ignored here; Unity uses them to build the sprite's mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
        }
    }

    static class Png
    {
        static readonly uint[] crcTable = BuildTable();

        static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        internal static uint Crc32(byte[] data, int offset, int count, uint crc = 0)
        {
            crc ^= 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        static int BE(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

        internal static bool IsPng(byte[] d) { return d != null && d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }

        // Gives (width, height, pixels bottom row first); pixels is null when the image is not 8-bit non-interlaced grey/RGB/RGBA.
        internal static Tuple<int, int, Color[]> Decode(byte[] d)
        {
            if (!IsPng(d))
            {
                return null;
            }
            int w = BE(d, 16), h = BE(d, 20), depth = d[24], type = d[25], interlace = d[28];
            int channels = type switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
            if (depth != 8 || channels == 0 || interlace != 0)
            {
                return Tuple.Create(w, h, (Color[])null);
            }
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int len = BE(d, i);
                if (d[i + 4] == 'I' && d[i + 5] == 'D' && d[i + 6] == 'A' && d[i + 7] == 'T')
                {
                    idat.Write(d, i + 8, len);
                }
                i += 12 + len;
            }
            int stride = w * channels;
            var raw = new byte[(stride + 1) * h];
            try
            {
                idat.Position = 0;
                using var z = new ZLibStream(idat, CompressionMode.Decompress);
                z.ReadExactly(raw, 0, raw.Length);
            }
            catch (Exception)
            {
                return Tuple.Create(w, h, (Color[])null);
            }
            var cur = new byte[stride];
            var prev = new byte[stride];
            var pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int f = raw[y * (stride + 1)];
                Buffer.BlockCopy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                    cur[i] = (byte)(cur[i] + p);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    byte r = cur[o], g = channels >= 3 ? cur[o + 1] : r, bl = channels >= 3 ? cur[o + 2] : r;
                    byte al = channels == 4 ? cur[o + 3] : channels == 2 ? cur[o + 1] : (byte)255;
                    pixels[(h - 1 - y) * w + x] = new Color32(r, g, bl, al);
                }
                (cur, prev) = (prev, cur);
            }
            return Tuple.Create(w, h, pixels);
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        internal static byte[] Encode(int w, int h, Color[] pixels, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[w * channels + 1];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        int o = 1 + x * channels;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (alpha)
                        {
                            row[o + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var header = new byte[13];
            WriteBE(header, 0, w);
            WriteBE(header, 4, h);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteBE(byte[] d, int i, int v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 12];
            WriteBE(buf, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                buf[4 + i] = (byte)type[i];
            }
            Buffer.BlockCopy(data, 0, buf, 8, data.Length);
            WriteBE(buf, 8 + data.Length, (int)Crc32(buf, 4, data.Length + 4));
            s.Write(buf, 0, buf.Length);
        }
    }
}
