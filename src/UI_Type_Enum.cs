public enum UI_Type_Enum
{
    /// <summary>
    /// E_None is 0, the default value, and inserting a screen anywhere but the end renumbers every
    /// member after it.
    /// </summary>
    E_None,
    E_Opening,
    E_Logo,
    E_Loading,
    E_Character,
    E_Guide,
    E_Colony,
    E_Game,
    E_Hp,
    E_Armor,
    E_Room,
    E_Path,
    E_Artifact,
    E_Pause,
    E_Defeat,
    E_Respawn,
    E_Talking,
    E_SubView,
    E_ArtifactRewardView,
    E_Victory,
    E_ExtraArtifact,
    E_ExtraProperty,
    E_TemporaryArtifact,
    E_TemporaryArtifactUpgrade,
    E_TemporaryWeapon,
    E_TemporaryWeaponUpgrade,
}
