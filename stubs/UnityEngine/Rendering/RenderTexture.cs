// Stand-in for Unity's RenderTexture and Graphics: a render texture keeps its size and format; no GPU, so Blit copies nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RFloat = 14, R8 = 16 }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> _pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// Allocates nothing and always reports success, whereas Unity creates the texture on the
        /// GPU here.
        /// </summary>
        public bool Create() { return true; }
        /// <summary>
        /// Frees nothing, whereas Unity releases the texture's GPU memory.
        /// </summary>
        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            var found = _pool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
            if (found == null) return new RenderTexture(width, height, depthBuffer, format);
            _pool.Remove(found);
            return found;
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !_pool.Contains(temp)) _pool.Add(temp); }
    }

    /// <summary>No renderer: drawing and copying do nothing.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}
