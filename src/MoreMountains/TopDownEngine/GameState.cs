// The game's battle state, kept by GameManager.
namespace MoreMountains.TopDownEngine
{
    public enum GameState
    {
        GameState_Idle,
        GameState_NormalBattle,
    }
}
