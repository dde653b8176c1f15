/*
 * Draws an encoded image into a target rectangle on a Skia canvas, optionally filling that
 * rectangle with a solid color first. It crops a centered region from the decoded bitmap so that
 * the region has the same aspect as the target. ProfileIconPainter hands each drawer one tile of
 * the icon.
 */
using System;
using SkiaSharp;

namespace BelriVo.Core.UI.ProfileIcon
{
    public class BitmapDrawer : IconDrawer
    {
        internal string BackgroundColor { get; }

        internal byte[] ImageBuffer { get; }

        public BitmapDrawer(byte[] image)
        {
            ImageBuffer = image;
        }

        public BitmapDrawer(byte[] image, string backgroundColor)
        {
            BackgroundColor = backgroundColor;
            ImageBuffer = image;
        }

        public void Draw(SKCanvas canvas, float left, float top, float right, float bottom)
        {
            var width = right - left;
            var height = bottom - top;

            // Only the two-argument constructor sets a background. It is painted before the image,
            // so any transparent pixels in the image show this color.
            if (BackgroundColor != null)
                using (var paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    paint.Color = SKColor.Parse(BackgroundColor);

                    var rect = new SKRect(left, top, right, bottom);
                    canvas.DrawRect(rect, paint);
                }

            // The image bytes are copied and decoded again on every Draw call; nothing decoded is
            // kept between calls.
            using (var data = SKData.CreateCopy(ImageBuffer))
            using (var bitmap = SKBitmap.Decode(data))
            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;

                SKRect source;
                // Example: a 47x100 tile and a 200x200 bitmap give ratio 2, a crop width of 94 and
                // a side space of 53. The source is then x 53..147 over the full height. For a
                // square tile the whole bitmap is used.
                if (Math.Abs(height - width) < float.Epsilon)
                {
                    source = new SKRect(0, 0, bitmap.Width, bitmap.Height);
                }
                else if (height > width)
                {
                    var ratio = bitmap.Height / height;
                    var paddedWidth = width * ratio;
                    var sideSpace = (bitmap.Width - paddedWidth) / 2;
                    source = new SKRect(sideSpace, 0, sideSpace + paddedWidth, bitmap.Height);
                }
                else
                {
                    var ratio = bitmap.Width / width;
                    var paddedHeight = height * ratio;
                    var topSpace = (bitmap.Height - paddedHeight) / 2;
                    source = new SKRect(0, topSpace, bitmap.Width, topSpace + paddedHeight);
                }

                var dest = new SKRect(left, top, right, bottom);
                canvas.DrawBitmap(bitmap, source, dest, paint);
            }
        }
    }
}
