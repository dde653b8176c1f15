/*
 * Resize task that reads its image from an in-memory byte array.
 */
using SkiaSharp;

namespace BelriVo.Core.Utility.Image
{
    public class ByteArrayImageResizeTask : ImageResizeTask
    {
        byte[] _byteArray;

        public ByteArrayImageResizeTask(byte[] byteArray, float scale, ResizedImageFormat format) : base(scale, format)
        {
            _byteArray = byteArray;
        }

        public ByteArrayImageResizeTask(byte[] byteArray, int requestWidth, int requestHeight, ResizedImageFormat format) : base(requestWidth, requestHeight, format)
        {
            _byteArray = byteArray;
        }

        public override void LoadOriginalBitmap()
        {
            if (_byteArray != null)
            {
                base.LoadOriginalBitmap();
                // Cleared only after the base load returns, so any LoadData call made during that
                // load still sees the array. After that, a second LoadOriginalBitmap does nothing.
                _byteArray = null;
            }
        }

        protected internal override SKData LoadData()
        {
            // CreateCopy gives the SKData its own copy of the bytes, so the data stays valid after
            // the field is cleared.
            return SKData.CreateCopy(_byteArray);
        }
    }
}
