/*
 * Declares icon drawing: drawers paint into a canvas rectangle, and a painter takes a size plus
 * drawers and returns bytes.
 */
using SkiaSharp;

namespace BelriVo.Core.UI.ProfileIcon
{
    public interface IconDrawer
    {
        void Draw(SKCanvas canvas, float left, float top, float right, float bottom);
    }

    public interface IProfileIconPainter
    {
        // PNGにして返さないとだめ
        byte[] GetIcon(float width, float height, IconDrawer[] parameters);
    }
}
