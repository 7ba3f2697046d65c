// Stand-in for Unity's textures (Texture, Texture2D, RenderTexture, Cubemap, RenderBuffer) and Sprite: nothing is drawn; a texture keeps its pixels, read from a blank screen.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public struct RenderBuffer
    {
    }

    public class Texture : Object
    {
        protected int width_, height_;

        public virtual int width { get => width_; set => width_ = value; }
        public virtual int height { get => height_; set => height_ = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public sealed class Texture2D : Texture
    {
        readonly Color32[] pixels;

        // a blank texture (placeholder for a missing asset)
        internal Texture2D() : this(4, 4, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            width_ = Math.Max(0, width);
            height_ = Math.Max(0, height);
            pixels = new Color32[width_ * height_];
        }

        /// <summary>
        /// Empty: Unity uploads the changed pixels to the graphics card, but here the pixel array
        /// is the only copy, so later reads and EncodeToPNG already see every change.
        /// </summary>
        public void Apply() { }

        // The stand-in screen is blank: what is read from it is black.
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = Math.Max(0, destY); y < Math.Min(height_, destY + (int)source.height); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(width_, destX + (int)source.width); x++)
                    pixels[y * width_ + x] = new Color32(0, 0, 0, 255);
        }

        public byte[] EncodeToPNG() => Png.Encode(width_, height_, pixels);
        // No JPEG encoder in the stand-in: the image is handed out PNG-encoded.
        public byte[] EncodeToJPG() => EncodeToPNG();

        static class Png
        {
            static readonly uint[] crcTable = MakeTable();

            static uint[] MakeTable()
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

            static void Chunk(Stream s, string type, byte[] data)
            {
                WriteBE(s, (uint)data.Length);
                byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
                s.Write(t, 0, 4);
                s.Write(data, 0, data.Length);
                uint c = 0xFFFFFFFFu;
                foreach (byte b in t) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
                foreach (byte b in data) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
                WriteBE(s, c ^ 0xFFFFFFFFu);
            }

            static void WriteBE(Stream s, uint v)
            {
                s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
            }

            internal static byte[] Encode(int w, int h, Color32[] px)
            {
                var ms = new MemoryStream();
                ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new MemoryStream();
                WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
                ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
                Chunk(ms, "IHDR", ihdr.ToArray());
                var raw = new MemoryStream();
                using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                {
                    var row = new byte[1 + w * 4];
                    // PNG rows run top to bottom; texture rows bottom to top.
                    for (int y = h - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            Color32 c = px[y * w + x];
                            int o = 1 + x * 4;
                            row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                        }
                        z.Write(row, 0, row.Length);
                    }
                }
                Chunk(ms, "IDAT", raw.ToArray());
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        // a blank render texture (placeholder for a missing asset)
        RenderTexture() : this(4, 4, 0) { }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        /// <summary>
        /// The readWrite argument is dropped, where Unity uses it to choose sRGB or linear
        /// conversion.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            width_ = width;
            height_ = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool enableRandomWrite { get; set; }
        public RenderBuffer colorBuffer => new RenderBuffer();
        public RenderBuffer depthBuffer => new RenderBuffer();

        /// <summary>
        /// Always true and nothing is allocated, where Unity creates the hardware texture and can
        /// fail; Release and DiscardContents likewise do nothing.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
        public void DiscardContents(bool discardColor, bool discardDepth) { }
    }

    public sealed class Cubemap : Texture
    {
    }

    public sealed class Sprite : Object
    {
        // a blank sprite (placeholder for a missing asset) shows a blank texture
        Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0f, 0f, texture.width, texture.height);
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Always equal to rect here; in Unity it can differ for a sprite packed into an atlas.
        /// </summary>
        public Rect textureRect => rect;

        /// <summary>
        /// The pivot is ignored, where Unity stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "", texture = texture, rect = rect };
        }
    }
}
