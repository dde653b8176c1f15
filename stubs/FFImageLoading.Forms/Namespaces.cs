// Stand-in for FFImageLoading: not the real library; a caller imports this namespace but uses none of its
// types, so it holds only a marker.
namespace FFImageLoading
{
    internal static class NamespaceMarker { }
}
