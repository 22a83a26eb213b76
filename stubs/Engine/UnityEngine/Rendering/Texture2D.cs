// Stand-in for UnityEngine.Texture2D and Sprite (Unity engine): pixels kept in memory; sprites are a texture and a rect.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        readonly Color[] _pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
        public void SetPixels(Color[] colors) => Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length));
        public Color GetPixel(int x, int y) => _pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        Sprite() { }
        /// <summary>
        /// The pivot argument is ignored; unlike Unity's Sprite, this one keeps no pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}
