// Stand-in for Android (Mono.Android): not the real Mono.Android. android.graphics: colors, paints
// and drawables as plain values; nothing is drawn on a screen here.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public int ToArgb() => argb;
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static implicit operator int(Color c) => c.argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcIn = 5 }
    }

    public class ColorFilter : Java.Lang.Object { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1 }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; AntiAlias = (flags & PaintFlags.AntiAlias) != 0; }
        public PaintFlags Flags { get; set; }
        public bool AntiAlias { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12f;
        public bool UnderlineText { get; set; }
        private Style style = Style.Fill;
        public void SetStyle(Style style) => this.style = style;
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style("FILL");
            public static readonly Style Stroke = new Style("STROKE");
            private readonly string name;
            private Style(string name) { this.name = name; }
            public override string ToString() => name;
        }
    }

    public class Path : Java.Lang.Object
    {
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }

        public sealed class Direction : Java.Lang.Object
        {
            public static readonly Direction Cw = new Direction();
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public int Width { get; }
        public int Height { get; }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawColor(Color color) { }
    }

    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual void Draw(Canvas canvas) { }
        public Rect Bounds { get; set; } = new Rect();
        public void InvalidateSelf() { }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { }
    }

    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(Android.Content.Res.ColorStateList color, Drawable content, Drawable mask) : base(new[] { content }) { }
    }
}
