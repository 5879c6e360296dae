// Stand-in for the UnityEngine.U2D and UnityEngine.Rendering namespaces (engine stand-in): src imports them but uses no type from them.
namespace UnityEngine.U2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}
