// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat, RenderTexture and Sprite: a Texture2D
// keeps real pixels in memory; EncodeToPNG writes a real PNG and LoadImage reads one back (8-bit gray,
// RGB, RGBA, gray+alpha or palette, non-interlaced). Nothing is uploaded or drawn: a RenderTexture is
// only its size, and ReadPixels reads its cleared picture (transparent black).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public abstract class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class RenderTexture : Texture
    {
        int m_W, m_H;

        public RenderTexture(int width, int height, int depth) { m_W = width; m_H = height; }

        public static RenderTexture active { get; set; }

        public override int width { get { return m_W; } }
        public override int height { get { return m_H; } }
    }

    public class Texture2D : Texture
    {
        int m_W, m_H;
        Color[] m_Pixels;

        Texture2D() : this(2, 2) { }     // blank placeholder (Resources)
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Format and mipmap are ignored, and pixels are kept as float Color. An RGB24 texture here
        /// keeps its alpha, and values are not rounded to 8 bits, where Unity's RGB24 reads alpha
        /// as 1.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Allocate(width, height);
        }

        public override int width { get { return m_W; } }
        public override int height { get { return m_H; } }

        void Allocate(int w, int h)
        {
            m_W = Math.Max(w, 0); m_H = Math.Max(h, 0);
            m_Pixels = new Color[m_W * m_H];
        }

        // Pixel (0,0) is the bottom-left corner, rows go up; out-of-range coordinates clamp.
        public Color GetPixel(int x, int y)
        {
            if (m_Pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
            x = Math.Min(Math.Max(x, 0), m_W - 1); y = Math.Min(Math.Max(y, 0), m_H - 1);
            return m_Pixels[y * m_W + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_W || y >= m_H) return;
            m_Pixels[y * m_W + x] = color;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * m_W - 0.5f, fy = v * m_H - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_W, m_H, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = colors[i];
        }

        /// <summary>
        /// Apply does nothing here because there is no GPU copy to upload: SetPixel changes are
        /// already what GetPixel and EncodeToPNG see. In Unity, Apply is needed before the changed
        /// pixels show when drawn.
        /// </summary>
        public void Apply() { }

        // Copies the source block of the active render target to (destX, destY); nothing is drawn,
        // so the block holds the target's cleared picture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    SetPixel(destX + i, destY + j, new Color(0f, 0f, 0f, 0f));
        }

        // Like Unity, the contents after a resize are undefined; here they are cleared.
        public bool Resize(int width, int height) { Allocate(width, height); return true; }

        public byte[] EncodeToPNG()
        {
            var rgba = new byte[m_W * m_H * 4];
            for (int y = 0; y < m_H; y++)
                for (int x = 0; x < m_W; x++)
                {
                    Color32 c = m_Pixels[(m_H - 1 - y) * m_W + x];   // PNG rows go top-down
                    int o = (y * m_W + x) * 4;
                    rgba[o] = c.r; rgba[o + 1] = c.g; rgba[o + 2] = c.b; rgba[o + 3] = c.a;
                }
            return Png.Encode(m_W, m_H, rgba);
        }

        // Replaces size and pixels with the decoded PNG; false (texture unchanged) if it cannot be read.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Only PNG data is read here. Unity's LoadImage also accepts JPG, which this stub
            // rejects with false.
            byte[] rgba = Png.Decode(data, out w, out h);
            if (rgba == null) return false;
            Allocate(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int o = (y * w + x) * 4;
                    m_Pixels[(h - 1 - y) * w + x] = new Color32(rgba[o], rgba[o + 1], rgba[o + 2], rgba[o + 3]);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        Sprite() : this(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f)) { }   // blank placeholder (Resources)
        Sprite(Texture2D texture, Rect rect) { this.texture = texture; this.rect = rect; }

        // Pivot and pixels-per-unit only matter for drawing.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite(texture, rect);
        }
    }

    // Minimal PNG codec: writes 8-bit RGBA; reads 8-bit non-interlaced gray/RGB/palette/gray+alpha/RGBA.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] s_Crc;

        static uint Crc(byte[] type, byte[] data)
        {
            if (s_Crc == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_Crc = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteU32(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static uint ReadU32(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteU32(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteU32(s, Crc(t, data));
        }

        public static byte[] Encode(int w, int h, byte[] rgba)
        {
            var ms = new MemoryStream();
            ms.Write(Signature, 0, 8);
            var ihdr = new MemoryStream();
            WriteU32(ihdr, (uint)w); WriteU32(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);     // 8-bit RGBA, no interlace
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++)
                {
                    z.WriteByte(0);                                 // filter: none
                    z.Write(rgba, y * w * 4, w * 4);
                }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public static byte[] Decode(byte[] png, out int w, out int h)
        {
            w = h = 0;
            if (png == null || png.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (png[i] != Signature[i]) return null;
            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= png.Length)
            {
                int len = (int)ReadU32(png, p);
                string type = System.Text.Encoding.ASCII.GetString(png, p + 4, 4);
                int d = p + 8;
                if (len < 0 || d + len > png.Length) return null;
                if (type == "IHDR")
                {
                    w = (int)ReadU32(png, d); h = (int)ReadU32(png, d + 4);
                    depth = png[d + 8]; colorType = png[d + 9]; interlace = png[d + 12];
                }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(png, d, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(png, d, trns, 0, len); }
                else if (type == "IDAT") idat.Write(png, d, len);
                else if (type == "IEND") break;
                p = d + len + 4;
            }
            if (depth != 8 || interlace != 0 || w <= 0 || h <= 0) return null;
            int channels;
            switch (colorType) { case 0: channels = 1; break; case 2: channels = 3; break; case 3: channels = 1; break; case 4: channels = 2; break; case 6: channels = 4; break; default: return null; }
            if (colorType == 3 && palette == null) return null;

            int stride = w * channels;
            var data = new byte[h * stride];
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    var prev = new byte[stride];
                    var line = new byte[stride];
                    for (int y = 0; y < h; y++)
                    {
                        int filter = z.ReadByte();
                        if (filter < 0 || !ReadFully(z, line)) return null;
                        for (int i = 0; i < stride; i++)
                        {
                            int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                            int v;
                            switch (filter)
                            {
                                case 0: v = 0; break;
                                case 1: v = a; break;
                                case 2: v = b; break;
                                case 3: v = (a + b) >> 1; break;
                                case 4: { int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c); v = pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break; }
                                default: return null;
                            }
                            line[i] = (byte)(line[i] + v);
                        }
                        Array.Copy(line, 0, data, y * stride, stride);
                        byte[] t = prev; prev = line; line = t;
                    }
                }
            }
            catch (InvalidDataException) { return null; }

            var rgba = new byte[w * h * 4];
            for (int i = 0; i < w * h; i++)
            {
                byte r, g, b, al = 255;
                int s = i * channels;
                switch (colorType)
                {
                    case 0: r = g = b = data[s]; if (trns != null && trns.Length >= 2 && data[s] == trns[1]) al = 0; break;
                    case 2: r = data[s]; g = data[s + 1]; b = data[s + 2]; break;
                    case 3:
                        int idx = data[s];
                        if (idx * 3 + 2 >= palette.Length) return null;
                        r = palette[idx * 3]; g = palette[idx * 3 + 1]; b = palette[idx * 3 + 2];
                        if (trns != null && idx < trns.Length) al = trns[idx];
                        break;
                    case 4: r = g = b = data[s]; al = data[s + 1]; break;
                    default: r = data[s]; g = data[s + 1]; b = data[s + 2]; al = data[s + 3]; break;
                }
                rgba[i * 4] = r; rgba[i * 4 + 1] = g; rgba[i * 4 + 2] = b; rgba[i * 4 + 3] = al;
            }
            return rgba;
        }

        static bool ReadFully(Stream s, byte[] buf)
        {
            int got = 0;
            while (got < buf.Length)
            {
                int n = s.Read(buf, got, buf.Length - got);
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }
    }
}
