// Stands in for Unity's Texture, Texture2D (pixels kept in memory; LoadImage decodes PNG,
// EncodeToPNG writes a real PNG) and Font.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
        RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47,
        ASTC_4x4 = 48, ASTC_5x5 = 49, ASTC_6x6 = 50, ASTC_8x8 = 51, ASTC_10x10 = 52, ASTC_12x12 = 53, R8 = 63, RG16 = 62
    }

    public partial class Texture : Object
    {
        /// <summary>
        /// Width and height can be set here, and Texture2D's constructors and LoadImage rely on
        /// that. In Unity, setting Texture.width or height throws.
        /// </summary>
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        private byte[] _data;
        private TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            _format = textureFormat;
            // Only one level of pixels is stored, and mipChain and linear are ignored. Unity
            // allocates a mip chain when mipChain is true.
            _data = new byte[Math.Max(0, BytesFor(textureFormat, width, height))];
        }

        private static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8: case TextureFormat.R8: return 1;
                case TextureFormat.RGB24: return 3;
                case TextureFormat.ARGB4444: case TextureFormat.RGBA4444: case TextureFormat.RGB565: case TextureFormat.R16: case TextureFormat.RHalf: case TextureFormat.RG16: return 2;
                case TextureFormat.RGHalf: case TextureFormat.RFloat: return 4;
                case TextureFormat.RGBAHalf: case TextureFormat.RGFloat: return 8;
                case TextureFormat.RGBAFloat: return 16;
                // Compressed formats such as DXT1, DXT5, ETC and ASTC fall here and are sized at 4
                // bytes per pixel. Unity lays out their raw data in compressed blocks, so DXT1,
                // for example, takes half a byte per pixel.
                default: return 4;
            }
        }

        private static int BytesFor(TextureFormat f, int w, int h) => BytesPerPixel(f) * w * h;

        /// <summary>
        /// This returns a copy of the single stored level. In Unity, the raw data of a texture with
        /// mipmaps also holds every mip level after the first.
        /// </summary>
        public byte[] GetRawTextureData() => (byte[])_data.Clone();

        public void LoadRawTextureData(byte[] data)
        {
            if (data == null || data.Length < BytesFor(_format, width, height))
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            _data = (byte[])data.Clone();
        }

        /// <summary>
        /// The body is empty because pixels stay in memory here, with no GPU copy to upload and no
        /// mipmaps to rebuild. Unity's Apply uploads the changes.
        /// </summary>
        public void Apply() { }

        private Color32 GetPixel32(int i)
        {
            int bpp = BytesPerPixel(_format), o = i * bpp;
            switch (_format)
            {
                case TextureFormat.RGB24: return new Color32(_data[o], _data[o + 1], _data[o + 2], 255);
                case TextureFormat.RGBA32: return new Color32(_data[o], _data[o + 1], _data[o + 2], _data[o + 3]);
                case TextureFormat.ARGB32: return new Color32(_data[o + 1], _data[o + 2], _data[o + 3], _data[o]);
                case TextureFormat.BGRA32: return new Color32(_data[o + 2], _data[o + 1], _data[o], _data[o + 3]);
                case TextureFormat.Alpha8: return new Color32(255, 255, 255, _data[o]);
                case TextureFormat.R8: return new Color32(_data[o], 0, 0, 255);
                case TextureFormat.RGB565: { int v = _data[o] | (_data[o + 1] << 8); return new Color32((byte)(((v >> 11) & 31) * 255 / 31), (byte)(((v >> 5) & 63) * 255 / 63), (byte)((v & 31) * 255 / 31), 255); }
                default: throw new UnityException("Unsupported texture format - needs to be ARGB32, RGBA32, RGB24, Alpha8 or one of float formats");
            }
        }

        private void SetPixel32(int i, Color32 c)
        {
            int bpp = BytesPerPixel(_format), o = i * bpp;
            switch (_format)
            {
                case TextureFormat.RGB24: _data[o] = c.r; _data[o + 1] = c.g; _data[o + 2] = c.b; break;
                case TextureFormat.RGBA32: _data[o] = c.r; _data[o + 1] = c.g; _data[o + 2] = c.b; _data[o + 3] = c.a; break;
                case TextureFormat.ARGB32: _data[o] = c.a; _data[o + 1] = c.r; _data[o + 2] = c.g; _data[o + 3] = c.b; break;
                case TextureFormat.BGRA32: _data[o] = c.b; _data[o + 1] = c.g; _data[o + 2] = c.r; _data[o + 3] = c.a; break;
                case TextureFormat.Alpha8: _data[o] = c.a; break;
                case TextureFormat.R8: _data[o] = c.r; break;
                case TextureFormat.RGB565: { int v = ((c.r * 31 / 255) << 11) | ((c.g * 63 / 255) << 5) | (c.b * 31 / 255); _data[o] = (byte)v; _data[o + 1] = (byte)(v >> 8); break; }
                default: throw new UnityException("Unsupported texture format - needs to be ARGB32, RGBA32, RGB24, Alpha8 or one of float formats");
            }
        }

        /// <summary>Decodes a PNG into the texture (RGBA32, or RGB24 if it has no alpha); false if it is no PNG.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);

        /// <summary>
        /// Only PNG is recognised here, while Unity also loads JPG. markNonReadable is ignored, so
        /// the texture stays readable rather than losing its CPU copy as it would in Unity.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!Png.TryDecode(data, out int w, out int h, out byte[] rgba, out bool alpha)) return false;
            width = w; height = h;
            _format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            _data = new byte[BytesFor(_format, w, h)];
            // PNG rows run top to bottom; Unity's texture rows run bottom to top.
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    SetPixel32(y * w + x, new Color32(rgba[s], rgba[s + 1], rgba[s + 2], rgba[s + 3]));
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = GetPixel32(y * width + x);
                    int o = ((height - 1 - y) * width + x) * 4;
                    rgba[o] = c.r; rgba[o + 1] = c.g; rgba[o + 2] = c.b; rgba[o + 3] = c.a;
                }
            return Png.Encode(width, height, rgba);
        }
    }

    /// <summary>A plain PNG codec: 8-bit grey/RGB/RGBA/palette (and grey+alpha), not interlaced.</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static readonly uint[] CrcTable = MakeCrcTable();

        private static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        private static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (var b in type) c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (var b in data) c = CrcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        private static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteBE(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteBE(s, Crc(t, data));
        }

        internal static byte[] Encode(int w, int h, byte[] rgba)
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(Signature, 0, 8);
                var ihdr = new MemoryStream();
                WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
                ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
                Chunk(ms, "IHDR", ihdr.ToArray());
                var raw = new MemoryStream();
                using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                    for (int y = 0; y < h; y++) { z.WriteByte(0); z.Write(rgba, y * w * 4, w * 4); }
                Chunk(ms, "IDAT", raw.ToArray());
                Chunk(ms, "IEND", Array.Empty<byte>());
                return ms.ToArray();
            }
        }

        private static uint ReadBE(byte[] d, int o) => (uint)(d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3]);

        internal static bool TryDecode(byte[] data, out int w, out int h, out byte[] rgba, out bool hasAlpha)
        {
            w = h = 0; rgba = null; hasAlpha = false;
            if (data == null || data.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            int pos = 8, bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            try
            {
                while (pos + 8 <= data.Length)
                {
                    int len = (int)ReadBE(data, pos);
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int body = pos + 8;
                    if (type == "IHDR")
                    {
                        w = (int)ReadBE(data, body); h = (int)ReadBE(data, body + 4);
                        bitDepth = data[body + 8]; colorType = data[body + 9]; interlace = data[body + 12];
                    }
                    else if (type == "PLTE") { palette = new byte[len]; Array.Copy(data, body, palette, 0, len); }
                    else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, body, trns, 0, len); }
                    else if (type == "IDAT") idat.Write(data, body, len);
                    else if (type == "IEND") break;
                    pos = body + len + 4;
                }
                if (w <= 0 || h <= 0 || bitDepth != 8 || interlace != 0) return false;
                int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
                if (channels == 0) return false;
                int stride = w * channels;
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                var src = raw.ToArray();
                if (src.Length < (stride + 1) * h) return false;
                var cur = new byte[stride];
                var prev = new byte[stride];
                rgba = new byte[w * h * 4];
                hasAlpha = colorType == 4 || colorType == 6 || trns != null;
                for (int y = 0; y < h; y++)
                {
                    int f = src[y * (stride + 1)];
                    Array.Copy(src, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                        int p;
                        switch (f)
                        {
                            case 0: p = 0; break;
                            case 1: p = a; break;
                            case 2: p = b; break;
                            case 3: p = (a + b) / 2; break;
                            case 4:
                                int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                                p = pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break;
                            default: return false;
                        }
                        cur[i] = (byte)(cur[i] + p);
                    }
                    for (int x = 0; x < w; x++)
                    {
                        int o = (y * w + x) * 4, s = x * channels;
                        switch (colorType)
                        {
                            case 0: rgba[o] = rgba[o + 1] = rgba[o + 2] = cur[s]; rgba[o + 3] = 255; break;
                            case 2: rgba[o] = cur[s]; rgba[o + 1] = cur[s + 1]; rgba[o + 2] = cur[s + 2]; rgba[o + 3] = 255; break;
                            case 3:
                                int idx = cur[s];
                                rgba[o] = palette[idx * 3]; rgba[o + 1] = palette[idx * 3 + 1]; rgba[o + 2] = palette[idx * 3 + 2];
                                rgba[o + 3] = trns != null && idx < trns.Length ? trns[idx] : (byte)255; break;
                            case 4: rgba[o] = rgba[o + 1] = rgba[o + 2] = cur[s]; rgba[o + 3] = cur[s + 1]; break;
                            case 6: rgba[o] = cur[s]; rgba[o + 1] = cur[s + 1]; rgba[o + 2] = cur[s + 2]; rgba[o + 3] = cur[s + 3]; break;
                        }
                    }
                    var t = prev; prev = cur; cur = t;
                }
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public sealed partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
