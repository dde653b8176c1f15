/*
 * Reads an image file's stored orientation through a SkiaSharp codec and maps it to a rotation in
 * degrees: 0, 90, 180 or 270.
 */
using SkiaSharp;

namespace BelriVo.Core.Common.Utility
{
    public static class ImageUtility
    {
        public static int GetImageRotation(string imageUri)
        {
            using (var istream = new SKFileStream(imageUri))
            using (var codec = SKCodec.Create(istream))
            {
                // The codec is null when the file cannot be decoded as an image. The null origin
                // then gives 0.
                return GetImageRotationInternal(codec?.Origin);
            }
        }

        internal static int GetImageRotationInternal(SKCodecOrigin? origin)
        {
            if (origin == null)
            {
                return 0;
            }

            // The mirrored-and-rotated origins `BottomLeft`, `LeftTop` and `RightBottom` have no
            // case and fall through to 0, just as `TopRight` does.
            switch (origin)
            {
                case SKCodecOrigin.TopLeft:			// Correct
                case SKCodecOrigin.TopRight:        // Mirrored
                    return 0;
                case SKCodecOrigin.LeftBottom:		// 90°		right-bottom, transverse
                    return 270;
                case SKCodecOrigin.BottomRight:		// 180°
                    return 180;
                case SKCodecOrigin.RightTop:		// 270°		left-top, transpose
                    return 90;
            }

            return 0;
        }
    }
}
