/*
 * Decodes an image supplied by a subclass, turns it upright according to its encoded origin, and
 * re-encodes it at a target size as PNG or JPEG. A subclass supplies the raw bytes through
 * LoadData. Callers must call LoadOriginalBitmap before Execute, since Execute returns null while
 * no bitmap is loaded. LoadOriginalBitmap also turns a scale factor into target dimensions.
 * Execute then fits those dimensions to the source proportions, and resizeImage does the encoding.
 * The decoded bitmap belongs to the task and is released by Dispose.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace BelriVo.Core.Utility.Image
{
    public abstract class ImageResizeTask : IDisposable
    {
        protected const string LogTag = "[ImageResizeTask]";
        

        #region resize_properties

        /// <summary>
        /// When true, Execute shrinks the source to fit inside the requested box while keeping its
        /// proportions, and never enlarges it. When false, the requested size is used as is,
        /// stretching if needed.
        /// </summary>
        public bool KeepAspectRatio { get; set; } = true;

        /// <summary>
        /// Passed unchanged to the encoder as its quality argument for both formats.
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// Set only by the scale constructor. LoadOriginalBitmap uses it to derive resizeWidth and
        /// resizeHeight from the decoded size.
        /// </summary>
        internal readonly float? _scale;

        /// <summary>
        /// Target size, given by the size constructor or filled in from _scale after loading. Both
        /// zero means the image is encoded without resizing.
        /// </summary>
        protected int resizeWidth, resizeHeight;

        #endregion

        protected SKBitmap originalBitmap = null;
        /// <summary>
        /// Orientation reported by the codec. It stays TopLeft when there is no data or no codec.
        /// </summary>
        protected SKEncodedOrigin originalCodecOrigin;

        /// <summary>
        /// Valid only after LoadOriginalBitmap has produced a bitmap, because the getter reads
        /// originalBitmap without a null check.
        /// </summary>
        public int OriginalImageWidth => originalBitmap.Width;

        public int OriginalImageHeight => originalBitmap.Height;

        protected SKEncodedImageFormat resizedImageFormat { get; }

        #region constructor

        protected ImageResizeTask(float scale, ResizedImageFormat format)
        {
            _scale = scale;
            resizedImageFormat = ConvertSKEncodedImageFormat(format);
        }

        protected ImageResizeTask(int requestWidth, int requestHeight, ResizedImageFormat format)
        {
            resizeWidth = requestWidth;
            resizeHeight = requestHeight;
            resizedImageFormat = ConvertSKEncodedImageFormat(format);
        }

        /// <summary>
        /// Maps the public format choice to the Skia encoder format. Any value other than Png
        /// encodes as JPEG.
        /// </summary>
        protected static SKEncodedImageFormat ConvertSKEncodedImageFormat(ResizedImageFormat resizedImageFormat)
        {
            switch (resizedImageFormat)
            {
                case ResizedImageFormat.Png:

                    return SKEncodedImageFormat.Png;
                case ResizedImageFormat.Jpeg:

                    return SKEncodedImageFormat.Jpeg;
                default:

                    return SKEncodedImageFormat.Jpeg;
            }
        }

        #endregion

        #region bitmap_load

        /// <summary>
        /// Implemented by subclasses to return the encoded image bytes. LoadOriginalBitmap disposes
        /// the returned data after decoding, and a null return leaves no bitmap loaded.
        /// </summary>
        protected internal abstract SKData LoadData();

        /// <summary>
        /// Decodes into a bitmap in the platform's native color type. The bitmap is marked opaque
        /// when the codec reports it, and premultiplied otherwise.
        /// </summary>
        protected virtual SKBitmap LoadBitmap(SKData imageData, out SKEncodedOrigin origin)
        {
            origin = SKEncodedOrigin.TopLeft;
            if (imageData == null)
                return null;
            using (var codec = SKCodec.Create(imageData))
            {
                if (codec == null)
                    return null;
                origin = codec.EncodedOrigin;
                var info = codec.Info;
                var bitmap = new SKBitmap(info.Width, info.Height, SKImageInfo.PlatformColorType,
                    info.IsOpaque ? SKAlphaType.Opaque : SKAlphaType.Premul);
                var result = codec.GetPixels(bitmap.Info,bitmap.GetPixels(out _));
                // Truncated input is still accepted, so a partly received file yields the pixels
                // decoded so far. Any other codec result gives null.
                return result == SKCodecResult.Success || result == SKCodecResult.IncompleteInput ? bitmap : null;
            }
        }

        public virtual void LoadOriginalBitmap()
        {
            SKBitmap decodebitmap;
            using (var data = LoadData())
            {
                decodebitmap = LoadBitmap(data, out originalCodecOrigin);
            }

            // Images that are not upright are redrawn first, so sizing works on the displayed
            // orientation. For example, a 4000x3000 image with a RightTop origin becomes
            // 3000x4000.
            if (originalCodecOrigin != SKEncodedOrigin.TopLeft)
            {
                originalBitmap = HandleOrientation(decodebitmap, originalCodecOrigin);
            }
            else
            {
                originalBitmap = decodebitmap;
            }

            // Scale mode example: a 3000x4000 bitmap with scale 0.5 gets a 1500x2000 target. The
            // int casts drop fractional pixels.
            if (_scale.HasValue && originalBitmap != null)
            {
                var scaleToFloat = (float) _scale.Value;
                resizeWidth = (int) (originalBitmap.Width * scaleToFloat);
                resizeHeight = (int) (originalBitmap.Height * scaleToFloat);
            }
        }

        #endregion

        #region bitmap_orientation

        /// <summary>
        /// The four origins that swap axes draw into a new bitmap of transposed size and dispose
        /// the input. The three that only mirror or turn by 180 degrees redraw a copy onto the same
        /// bitmap and return it.
        /// </summary>
        protected virtual SKBitmap HandleOrientation(SKBitmap bitmap, SKEncodedOrigin origin)
        {
            SKBitmap result = null;

            switch (origin)
            {
                case SKEncodedOrigin.LeftBottom:
                    result = new SKBitmap(bitmap.Height, bitmap.Width);

                    using (var surface = new SKCanvas(result))
                    {
                        // Translating to the bottom edge before the 270 degree rotation keeps the
                        // rotated pixels inside the new canvas.
                        surface.Translate(0, result.Height);
                        surface.RotateDegrees(270);
                        surface.DrawBitmap(bitmap, 0, 0);
                    }

                    bitmap.Dispose();
                    break;
                case SKEncodedOrigin.RightTop:
                    result = new SKBitmap(bitmap.Height, bitmap.Width);

                    using (var surface = new SKCanvas(result))
                    {
                        // Translating to the right edge first brings the image, rotated 90
                        // degrees, back into view.
                        surface.Translate(result.Width, 0);
                        surface.RotateDegrees(90);
                        surface.DrawBitmap(bitmap, 0, 0);
                    }

                    bitmap.Dispose();
                    break;
                case SKEncodedOrigin.RightBottom:
                    result = new SKBitmap(bitmap.Height, bitmap.Width);

                    using (var surface = new SKCanvas(result))
                    {
                        surface.Translate(result.Width, result.Height);
                        surface.RotateDegrees(90);
                        surface.Scale(-1, 1);
                        surface.DrawBitmap(bitmap, 0, 0);
                    }

                    bitmap.Dispose();
                    break;
                case SKEncodedOrigin.LeftTop:
                    result = new SKBitmap(bitmap.Height, bitmap.Width);

                    using (var surface = new SKCanvas(result))
                    {
                        surface.Translate(0, result.Height);
                        surface.RotateDegrees(270);
                        surface.Scale(-1, 1, result.Height / 2f, 0);
                        surface.DrawBitmap(bitmap, 0, 0);
                    }

                    bitmap.Dispose();
                    break;
                case SKEncodedOrigin.BottomLeft:
                    using (var surface = new SKCanvas(bitmap))
                    {
                        // Mirrors top to bottom around the horizontal center line. Drawing from a
                        // copy keeps the source pixels separate from the bitmap being written.
                        surface.Scale(1, -1, 0, bitmap.Height / 2f);
                        surface.DrawBitmap(bitmap.Copy(), 0, 0);
                    }

                    result = bitmap;
                    break;
                case SKEncodedOrigin.BottomRight:
                    using (var surface = new SKCanvas(bitmap))
                    {
                        surface.RotateDegrees(180, bitmap.Width / 2, bitmap.Height / 2);
                        surface.DrawBitmap(bitmap.Copy(), 0, 0);
                    }

                    result = bitmap;
                    break;
                case SKEncodedOrigin.TopRight:
                    using (var surface = new SKCanvas(bitmap))
                    {
                        // Mirrors left to right around the vertical center line, again drawing
                        // from a copy.
                        surface.Scale(-1, 1, bitmap.Width / 2f, 0);
                        surface.DrawBitmap(bitmap.Copy(), 0, 0);
                    }

                    result = bitmap;
                    break;
                case SKEncodedOrigin.TopLeft:
                    result = bitmap;
                    break;
            }

            return result;
        }

        #endregion

        #region resize_main

        /// <summary>
        /// The width and height arguments are used only for scaling, while the skip check compares
        /// resizeWidth and resizeHeight. Returns null when Skia cannot build or resize an image,
        /// which lets Execute retry with another color type.
        /// </summary>
        protected virtual Stream resizeImage(int width, int height)
        {
            // Nothing to scale when the target equals the source size or no target was set, so the
            // original is encoded directly.
            if ((originalBitmap.Width == resizeWidth && originalBitmap.Height == resizeHeight)
                || (resizeWidth == 0 && resizeHeight == 0))
            {
                using (var image = SKImage.FromBitmap(originalBitmap))
                {
                    if (image == null)
                        return null;

                    return image.Encode(resizedImageFormat, Quality).AsStream();
                }
            }

            using (var scaledBitmap = originalBitmap.Resize(new SKImageInfo(width, height), SKFilterQuality.Medium))
            {
                if (scaledBitmap == null)
                    return null;

                using (var scaledImage = SKImage.FromBitmap(scaledBitmap))
                {
                    if (scaledImage == null)
                        return null;

                    return scaledImage.Encode(resizedImageFormat, Quality).AsStream();
                }
            }
        }

        public virtual Stream Execute()
        {
            if (originalBitmap == null)
                return null;

            int width, height;

            // Example: a 4000x3000 source in a 1000x1000 box. The width step gives 1000x750, which
            // already fits the height, so the result is 1000x750. Integer division rounds down.
            if (KeepAspectRatio)
            {
                width = originalBitmap.Width;
                height = originalBitmap.Height;
                if (width > resizeWidth)
                {
                    height = height * resizeWidth / width;
                    width = resizeWidth;
                }

                if (height > resizeHeight)
                {
                    width = width * resizeHeight / height;
                    height = resizeHeight;
                }
            }
            else
            {
                width = resizeWidth;
                height = resizeHeight;
            }

            // Execute makes at most two attempts: first with the bitmap in Bgra8888, then in
            // Rgba8888 if the first attempt gave null.
            if (originalBitmap.ColorType != SKColorType.Bgra8888)
            {
                originalBitmap.CopyTo(originalBitmap, SKColorType.Bgra8888);
            }

            Stream result = resizeImage(width, height);
            if (result == null)
            {
                if (originalBitmap.ColorType != SKColorType.Rgba8888)
                {
                    originalBitmap.CopyTo(originalBitmap, SKColorType.Rgba8888);
                }

                result = resizeImage(width, height);
            }

            return result;
        }

        /// <summary>
        /// Runs Execute on a thread pool thread. The task should not be disposed until the returned
        /// task completes, since Execute reads the bitmap that Dispose releases.
        /// </summary>
        public virtual Task<Stream> ExecuteAsync()
        {
            return Task.Run(() => Execute());
        }

        #endregion

        #region IDisposable Support

        private bool _disposed { get; set; }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated calls harmless. The bitmap is released only on an explicit
        /// Dispose, not from the finalizer, because other managed objects may already be finalized
        /// at that point.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;

            if (disposing)
            {
                originalBitmap?.Dispose();
            }
        }

        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set.
        /// </summary>
        ~ImageResizeTask()
        {
            Dispose(disposing: false);
        }

        #endregion
    }

}
