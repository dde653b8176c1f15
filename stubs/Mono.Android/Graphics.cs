// Stand-in for Android (Mono.Android): not the real Mono.Android. android.graphics: colors, paints
// and drawables as plain values; nothing is drawn on a screen here.
using System;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            var v = Convert.ToUInt32(hex, 16);
            if (hex.Length == 6) v |= 0xFF000000;
            return new Color(unchecked((int)v));
        }
        public static int GetAlphaComponent(int color) => (color >> 24) & 255;
        public static implicit operator int(Color c) => c.argb;
        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public enum PorterDuffMode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, SrcIn = 5, SrcAtop = 9, Multiply = 14, Screen = 15 }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, SrcIn = 5, SrcAtop = 9, Multiply = 14, Screen = 15 }
    }

    public class ColorFilter : Java.Lang.Object { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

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
        public Typeface Typeface { get; set; }
        public int Alpha { get; set; } = 255;
        private Style style = Style.Fill;
        public void SetStyle(Style style) => this.style = style;
        public Style GetStyle() => style;
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.5f;
        public void SetARGB(int a, int r, int g, int b) => Color = Color.Argb(a, r, g, b);
        public ColorFilter SetColorFilter(ColorFilter filter) => filter;

        public sealed class Style : Java.Lang.Object
        {
            public static readonly Style Fill = new Style("FILL");
            public static readonly Style Stroke = new Style("STROKE");
            public static readonly Style FillAndStroke = new Style("FILL_AND_STROKE");
            private readonly string name;
            private Style(string name) { this.name = name; }
            public override string ToString() => name;
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface();
        public static readonly Typeface DefaultBold = new Typeface();
        public static readonly Typeface Monospace = new Typeface();
        public static Typeface Create(Typeface family, TypefaceStyle style) => family ?? Default;
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface();
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Path : Java.Lang.Object
    {
        public void AddOval(RectF oval, Direction dir) { }
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
        public void AddRoundRect(RectF rect, float[] radii, Direction dir) { }
        public void AddCircle(float x, float y, float radius, Direction dir) { }
        public void MoveTo(float x, float y) { }
        public void LineTo(float x, float y) { }
        public void Close() { }
        public void Reset() { }

        public sealed class Direction : Java.Lang.Object
        {
            public static readonly Direction Cw = new Direction();
            public static readonly Direction Ccw = new Direction();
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
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) / 2;
        public float CenterY() => (Top + Bottom) / 2;
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class PointF : Java.Lang.Object
    {
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas() { }
        public Canvas(Bitmap bitmap) { Width = bitmap.Width; Height = bitmap.Height; }
        public int Width { get; }
        public int Height { get; }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
        public void DrawRect(RectF rect, Paint paint) { }
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
        public void DrawText(string text, float x, float y, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawColor(Color color) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public bool ClipPath(Path path) => true;
        public int Save() => 1;
        public void Restore() { }
        public void Translate(float dx, float dy) { }
    }

    public class Bitmap : Java.Lang.Object
    {
        private Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);
        public void Recycle() => IsRecycled = true;
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream) => true;

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
            public static readonly Config Rgb565 = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Png = new CompressFormat();
            public static readonly CompressFormat Jpeg = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(System.IO.Stream stream) => stream == null ? null : Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
        public static Bitmap DecodeFile(string pathName) => System.IO.File.Exists(pathName) ? Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888) : null;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual void Draw(Canvas canvas) { }
        public virtual int Opacity => -3;
        public virtual void SetAlpha(int alpha) { }
        public virtual void SetColorFilter(ColorFilter colorFilter) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public Rect Bounds { get; set; } = new Rect();
        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
        public virtual void SetTint(int tintColor) { }
        public virtual void SetTintList(Android.Content.Res.ColorStateList tint) { }
        public Drawable Mutate() => this;
        public virtual bool SetState(int[] stateSet) => false;
        public void InvalidateSelf() { }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { }
        public Color Color { get; private set; }
        public void SetColor(int argb) => Color = new Color(argb);
        public void SetColor(Android.Content.Res.ColorStateList colorStateList) { }
        public void SetCornerRadius(float radius) { }
        public void SetCornerRadii(float[] radii) { }
        public void SetStroke(int width, Color color) { }
        public void SetStroke(int width, Android.Content.Res.ColorStateList colorStateList) { }
        public void SetShape(ShapeType shape) { }
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public class StateListDrawable : Drawable
    {
        public void AddState(int[] stateSet, Drawable drawable) { }
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { }
    }

    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(Android.Content.Res.ColorStateList color, Drawable content, Drawable mask) : base(new[] { content }) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
    }
}
