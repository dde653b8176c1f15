/*
 * Re-encodes a JPEG attachment scaled by the square root of target size over original size,
 * starting at quality 96. Each pass lowers the quality by 2, and the loop stops once the output
 * fits the target or quality drops below 10. The last stream is returned even if it is still too
 * large. Null is returned when the file is missing or encoding fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;

using BelriVo.Core.Utility.Image;

namespace BelriVo.Core.Common.Utility
{
    internal class JpegImageResizeStrategy : IImageResizeStrategy
    {
        private const string LogTag = nameof(JpegImageResizeStrategy);

        private const int InitialQuality = 96;

        private const int MinQuality = 10;

        private int _targetImageSize;

        public int TargetImageSize {
            get => _targetImageSize;
            // A target below 51200 is raised to 51200.
            set => _targetImageSize = Math.Max(value, AttachmentImageResizer.MinResizableImageSize);
        }

        public Task<Stream> ResizeImage(IAttachment attachment)
        {
            return TaskUtil.RunSync(() =>
            {
                var quality = InitialQuality;
                var resultSize = -1;
                Stream resizedStream = null;
                do
                {
                    // The oversized output of the previous pass is disposed before trying again at
                    // lower quality.
                    if (resizedStream != null)
                    {
                        resizedStream.Dispose();
                        resizedStream = null;
                    }

                    // The scale is the same on every pass; only the quality changes. For example,
                    // a 250 KB target from a 1 MB file gives 0.5, which halves each side and
                    // quarters the pixel count.
                    var diff = Math.Sqrt((double) TargetImageSize / attachment.Size);
                    using (var task = new AttachmentImageResizeTask(attachment, (float) diff, ResizedImageFormat.Jpeg))
                    {
                        try
                        {
                            task.LoadOriginalBitmap();
                        } catch (FileNotFoundException)
                        {
                            Logging.Logging.Error(LogTag, "Failed to load image.");
                            return null;
                        }

                        task.Quality = quality;
                        resizedStream = task.Execute();
                        if (resizedStream == null)
                        {
                            Logging.Logging.Error(LogTag, "Failed to resize jpeg image.");
                            return null;
                        }
                    }

                    resultSize = (int) resizedStream.Length;
                    quality -= 2;
                } while (resultSize > TargetImageSize && quality >= MinQuality);
                return resizedStream;
            });
        }
    }
}
