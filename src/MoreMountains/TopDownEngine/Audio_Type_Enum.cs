// The game's sound ids, played through SoundManager.PlaySound.
namespace MoreMountains.TopDownEngine
{
    public enum Audio_Type_Enum
    {
        Audio_Type_UI_Click,
        Audio_Type_UI_Start,
        Audio_Type_UI_SwitchWeapon,
        Audio_Type_UI_Dialog,
        Audio_Type_UI_Boss_Showup,
        Audio_Type_Enemy_Spawn,
    }
}
