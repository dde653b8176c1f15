/*
 * Lists the target formats for a resized image: PNG, JPEG or Auto.
 */
namespace BelriVo.Core.Utility.Image
{
    public enum ResizedImageFormat
    {
        Png,
        Jpeg,
        Auto,
    }
}
