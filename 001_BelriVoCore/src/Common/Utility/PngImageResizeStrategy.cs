/*
 * Shrinks a PNG attachment by reducing its dimensions only; the encoding itself is not tuned. The
 * original width and height are read first. Both are scaled by the square root of target size over
 * source size. When the output is still larger than the target, the step repeats with the output's
 * size and the new dimensions as the new source. Null is returned when the file is missing at the
 * first load or encoding fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;

using BelriVo.Core.Utility.Image;

namespace BelriVo.Core.Common.Utility
{
    internal class PngImageResizeStrategy : IImageResizeStrategy
    {
        private const string LogTag = nameof(PngImageResizeStrategy);

        private int _targetImageSize;

        public int TargetImageSize {
            get => _targetImageSize;
            // A target below 51200 is raised to 51200.
            set => _targetImageSize = Math.Max(value, AttachmentImageResizer.MinResizableImageSize);
        }

        internal async Task<Stream> ResizePng(IAttachment attachment, int srcSize, int srcWidth, int srcHeight)
        {
            // For example, a 400000-byte source with a 100000-byte target gives 0.5, so 800x600
            // becomes 400x300. The casts truncate toward zero.
            var diff = Math.Sqrt((double) TargetImageSize / srcSize);
            var targetWidth = (int) (srcWidth * diff);
            var targetHeigth = (int) (srcHeight * diff);
            Stream mayBeResized;
            int mayBeResizedSize;

            using (var task = new AttachmentImageResizeTask(attachment, targetWidth, targetHeigth, ResizedImageFormat.Png))
            {
                task.LoadOriginalBitmap();
                mayBeResized = task.Execute();
            }
            if (mayBeResized == null)
            {
                Logging.Logging.Error(LogTag, "Failed to resize PNG image.");
                return null;
            }
            mayBeResizedSize = (int) mayBeResized.Length;
            if (mayBeResizedSize <= TargetImageSize)
                return mayBeResized;

            // The oversized result is disposed before the next round. That round loads the
            // original bitmap again at the smaller dimensions, sized against the measured byte
            // count just produced.
            mayBeResized.Dispose();
            return await ResizePng(attachment, mayBeResizedSize, targetWidth, targetHeigth);
        }

        public async Task<Stream> ResizeImage(IAttachment attachment)
        {
            var attachmentSize = attachment.Size;
            int originalWidth, originalHeight;

            // A 0x0 task is built only to load the bitmap and read its original dimensions.
            using (var task = new AttachmentImageResizeTask(attachment, 0, 0, ResizedImageFormat.Png))
            {
                try
                {
                    task.LoadOriginalBitmap();
                } catch (FileNotFoundException)
                {
                    Logging.Logging.Error(LogTag, "Failed to load image.");
                    return null;
                }
                originalWidth = task.OriginalImageWidth;
                originalHeight = task.OriginalImageHeight;
            }

            return await ResizePng(attachment, attachmentSize, originalWidth, originalHeight);
        }
    }
}
