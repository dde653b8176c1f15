// Stand-in for FFImageLoading.Forms.Platform (CachedImageRenderer.Init, the Android side): not the real
// library; on this host CachedImage is drawn as a Forms Image, so there is no renderer to register.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
