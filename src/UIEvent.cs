/// <summary>
/// Names UI notifications, grouped by blank lines into areas such as views, weapons, minimap, dash
/// and boss health. Values are implicit and count up from zero in declaration order, so inserting a
/// member renumbers every later one.
/// </summary>
public enum UIEvent
{
    ShowView,
    HideView,
    CloseView,

    UpdateCoin,
    UpdateKey,
    UpdatePlayerHp,

    UpdateFirstWeaponAmmo,
    UpdateFirstWeapon,
    UpdateSecondWeaponAmmo,
    UpdateSecondWeapon,

    GenerateMiniMap,
    UpdateMiniMap,

    DashStart,
    UpdateDashMask,

    AddArtifact,

    InitBossHp,
    UpdateBossHp,

    UpdatePickUpButton,
    PlayHurtFx,
    PlayPickHpFx,
    PlayPickShieldFx,
    PlayRoomClearFx,
    PlaySceneClearFx,
    RoomGuide,

    BossShowingUp,

    UpdateSelectedArtifact,
    UpdateEnemyInfo,
    OnAdPlayed,

    OnGuideTriggerEnter
}
