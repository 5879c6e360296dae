// Replacement for TopDownEngine's GUIManager: the scene's HUD singleton (the game's screens live in UIManager).
using MoreMountains.Tools;

namespace MoreMountains.TopDownEngine
{
    public class GUIManager : MMSingleton<GUIManager>
    {
    }
}
