// Stand-in for Plugin.InputKit.Shared: not the real library; a caller imports this namespace but uses none
// of its types, so it holds only a marker.
namespace Plugin.InputKit.Shared
{
    internal static class NamespaceMarker { }
}
