/*
 * Fills a rectangle with a solid color and centers a short label in it. The label uses a typeface
 * chosen for its first character and a size of 65% of the rectangle's shorter side.
 */
using System;
using SkiaSharp;

namespace BelriVo.Core.UI.ProfileIcon
{
    public class TextIconDrawer : IconDrawer
    {
        internal string BackgroundColor { get; }

        internal string TextColor { get; }

        internal string Label { get; }

        public TextIconDrawer(string backgroundColor, string textColor, string label)
        {
            BackgroundColor = backgroundColor;
            TextColor = textColor;
            Label = label;
        }

        public void Draw(SKCanvas canvas, float left, float top, float right, float bottom)
        {
            var width = right - left;
            var height = bottom - top;
            var size = Math.Min(width, height) * 0.65f;

            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;
                paint.Color = SKColor.Parse(BackgroundColor);

                var rect = new SKRect(left, top, right, bottom);
                canvas.DrawRect(rect, paint);
            }

            using (var paint = new SKPaint())
            {
                SKRect r;
                using (var manager = SKFontManager.Default)
                {
                    // The typeface is matched on the label's first UTF-16 character, so scripts
                    // the default font lacks can still render.
                    paint.Typeface = manager.MatchCharacter(Label[0]);
                }
                paint.IsAntialias = true;
                paint.Color = SKColor.Parse(TextColor);
                paint.TextEncoding = SKTextEncoding.Utf16;
                paint.TextSize = size;
                r = new SKRect();
                var w = paint.MeasureText(Label, ref r);
                // The label is centered horizontally by its advance width. Vertically, the
                // baseline goes at top + (height − bounds height)/2 + |bounds.Top|. Example: a
                // 100-high tile with bounds top −40 and height 50 puts the baseline at 65, so the
                // glyph box spans 25..75.
                var x = left + (width - w) / 2;
                var y = top + (height - r.Height) / 2 + Math.Abs(r.Top);
                canvas.DrawPositionedText(Label, new[] {new SKPoint(x, y)}, paint);
            }
        }
    }
}
