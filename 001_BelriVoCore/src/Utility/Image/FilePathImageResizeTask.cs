/*
 * Resize task that reads its image from a file path given at construction.
 */
using SkiaSharp;

namespace BelriVo.Core.Utility.Image
{
    public class FilePathImageResizeTask : ImageResizeTask
    {
        private readonly string _imagePath;

        public FilePathImageResizeTask(string imagePath, float scale, ResizedImageFormat format) : base(scale, format)
        {
            _imagePath = imagePath;
        }

        public FilePathImageResizeTask(string imagePath, int requestWidth, int requestHeight, ResizedImageFormat format) : base(requestWidth, requestHeight, format)
        {
            _imagePath = imagePath;
        }

        public override void LoadOriginalBitmap()
        {
            // A null or empty path skips the base load entirely, so no bitmap is loaded through
            // this method.
            if (!string.IsNullOrEmpty(_imagePath))
            {
                base.LoadOriginalBitmap();
            }
        }

        protected internal override SKData LoadData()
        {
            return SKData.Create(_imagePath);
        }
    }
}
