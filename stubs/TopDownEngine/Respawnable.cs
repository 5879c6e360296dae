// Replacement for TopDownEngine's Respawnable: objects told when the player respawns at a checkpoint.
namespace MoreMountains.TopDownEngine
{
    public interface Respawnable
    {
        void OnPlayerRespawn(CheckPoint checkpoint, Character player);
    }
}
