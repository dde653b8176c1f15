/*
 * Builds one icon from up to four IconDrawer tiles on an offscreen Skia surface and returns the
 * encoded image bytes. The canvas is clipped to a rounded rectangle and filled white. Its area is
 * then split into one, two, three or four tiles separated by a small gap, and each tile is drawn
 * by its own drawer.
 */
using System;
using System.IO;
using SkiaSharp;

namespace BelriVo.Core.UI.ProfileIcon
{
    public class ProfileIconPainter : IProfileIconPainter
    {
        public byte[] GetIcon(float width, float height, IconDrawer[] parameters)
        {
            // An empty array yields null rather than an image. ProfileIconProvider treats null
            // from the service as a signal to fall back to the default icon.
            if (parameters.Length == 0) return null;

            // The corner radii are 15% of each side, and the gap between tiles is 4% of the
            // shorter side.
            var xRadius = width * 0.15f;
            var yRadius = height * 0.15f;
            var space = Math.Min(width, height) * 0.04f;
            var background = "ffffff";
            using (var surface = SKSurface.Create(new SKImageInfo((int) width, (int) height)))
            using (var canvas = surface.Canvas)
            {
                canvas.Clear(SKColors.Transparent);

                var r = new SKRect(0, 0, width, height);
                using (var path = new SKPath())
                {
                    path.AddRoundRect(r, xRadius, yRadius);
                    // The clip is set before anything is drawn, so the tiles' outer corners are
                    // rounded as well.
                    canvas.ClipPath(path, SKClipOperation.Intersect, true);
                }

                using (var paint = new SKPaint())
                {
                    paint.IsAntialias = true;
                    paint.Color = SKColor.Parse(background);

                    var rect = new SKRect(0, 0, width, height);
                    canvas.DrawRect(rect, paint);
                }

                // Example for 100x100: the space is 4, right and bottom are 48, and left and top
                // are 52. This gives two halves or quarters with a 4-pixel gap between them.
                var right = (width - space) / 2;
                var bottom = (height - space) / 2;
                var left = right + space;
                var top = bottom + space;

                switch (parameters.Length)
                {
                    case 1:
                        parameters[0].Draw(canvas, 0, 0, width, height);
                        break;
                    case 2:
                        parameters[0].Draw(canvas, 0, 0, right, height);
                        parameters[1].Draw(canvas, left, 0, width, height);
                        break;
                    case 3:
                        parameters[0].Draw(canvas, 0, 0, right, height);
                        parameters[1].Draw(canvas, left, 0, width, bottom);
                        parameters[2].Draw(canvas, left, top, width, height);
                        break;
                    // With four or more drawers only the first four are used, in a 2x2 grid. The
                    // left column is filled top then bottom, and then the right column.
                    default:
                        parameters[0].Draw(canvas, 0, 0, right, bottom);
                        parameters[1].Draw(canvas, 0, top, right, height);
                        parameters[2].Draw(canvas, left, 0, width, bottom);
                        parameters[3].Draw(canvas, left, top, width, height);
                        break;
                }

                canvas.Flush();


                using (var image = surface.Snapshot())
                using (var data = image.Encode())
                {
                    return data.ToArray();
                }
            }
        }
    }
}
