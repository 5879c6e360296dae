// The game's ExtensionMethod namespace (ExtraPropertyView imports it; none of its members are used).
namespace ExtensionMethod
{
    internal static class NamespaceMarker
    {
    }
}
