// Empty namespaces that the game's using directives name (assets whose types src does not use); one internal marker type each.
namespace PixelCrushers.DialogueSystem
{
    internal static class NamespaceMarker
    {
    }
}

namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameLovers.UiService
{
    internal static class NamespaceMarker
    {
    }
}

namespace ES3Types
{
    internal static class NamespaceMarker
    {
    }
}

namespace MoreMountains.TopDownEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}
