// Stand-in for the Cinemachine namespace (engine stand-in): the game imports it but uses none of its types.
namespace Cinemachine
{
    internal static class NamespaceMarker
    {
    }
}
