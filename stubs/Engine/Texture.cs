// Stand-in for Unity's textures and materials: Texture, Texture2D and RenderTexture keep plain Color32 pixels; Material and Graphics.Blit draw nothing but copy pixels.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum TextureWrapMode { Clamp = 1 }
    public enum FilterMode { Bilinear = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        internal Color32[] pixels;
        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;

        internal Color32[] Pixels
        {
            get
            {
                int n = Math.Max(0, m_Width * m_Height);
                if (pixels == null || pixels.Length != n) pixels = new Color32[n];
                return pixels;
            }
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored, and every texture keeps plain Color32
        /// pixels, while Unity allocates the given format and mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; }

        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
        /// <summary>
        /// Apply does nothing, because the pixels live only in the managed array; in Unity it
        /// uploads pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Copies from the active RenderTexture (or a plain grey screen) into this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int dx = destX + x, dy = destY + y;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    Color32 c = new Color32(128, 128, 128, 255);
                    if (src != null && sx >= 0 && sy >= 0 && sx < src.width && sy < src.height) c = src.Pixels[sy * src.width + sx];
                    Pixels[dy * m_Width + dx] = c;
                }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_Width = width; m_Height = height; }
    }

    public class Material : Object
    {
    }

    public class Graphics
    {
        /// <summary>
        /// The material is ignored and pixels are copied by nearest-neighbour scaling; Unity
        /// renders the source through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (dest == null || source == null) return;
            Color32[] s = source.Pixels, d = dest.Pixels;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                {
                    int sx = source.width == 0 ? 0 : x * source.width / dest.width, sy = source.height == 0 ? 0 : y * source.height / dest.height;
                    if (s.Length > 0) d[y * dest.width + x] = s[sy * source.width + sx];
                }
        }
    }
}
