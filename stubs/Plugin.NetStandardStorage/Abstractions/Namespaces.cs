// Stand-in for Plugin.NetStandardStorage: not the real library; the callers import these two namespaces
// but use none of their types, so they hold only a marker.
namespace Plugin.NetStandardStorage.Abstractions
{
    internal static class NamespaceMarker { }
}

namespace Plugin.NetStandardStorage.Abstractions.CommonEnums
{
    internal static class NamespaceMarker { }
}
