// Stand-in for Unity's UnityEngine.Texture, Texture2D and RenderTexture (engine code, not available here): sizes and pixels kept in memory.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        BGRA32 = 14
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public class Texture : Object
    {
        // Size of a blank placeholder texture (as the serialized-field filler makes them).
        internal const int PlaceholderSize = 100;

        internal int widthValue = PlaceholderSize;
        internal int heightValue = PlaceholderSize;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return widthValue; }
        }

        public virtual int height
        {
            get { return heightValue; }
        }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        // Rows from the bottom up, as Unity stores them. Made on first use.
        private Color32[] pixels;

        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            widthValue = width;
            heightValue = height;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != widthValue * heightValue)
            {
                throw new ArgumentException("Array size must be width * height.");
            }
            pixels = (Color32[])colors.Clone();
        }

        // Nothing is uploaded anywhere; the pixels are already kept.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(widthValue, heightValue, Pixels());
        }

        // Reads a PNG: the texture takes its size and (for 8-bit RGB/RGBA) its pixels. False if the bytes are not a PNG.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            Color32[] read;
            if (!Png.Decode(data, out w, out h, out read))
            {
                return false;
            }
            widthValue = w;
            heightValue = h;
            pixels = read;
            return true;
        }

        private Color32[] Pixels()
        {
            if (pixels == null || pixels.Length != widthValue * heightValue)
            {
                pixels = new Color32[widthValue * heightValue];
            }
            return pixels;
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            widthValue = width;
            heightValue = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool autoGenerateMips { get; set; } = true;

        // Nothing to allocate: the texture is state only.
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        public void DiscardContents()
        {
        }
    }
}
