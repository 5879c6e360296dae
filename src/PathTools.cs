/*
 * Maps each UI screen kind to the resource path of its prefab. UI_Type_Enum identifies the
 * screens, and GetPathByUIType returns a "UI/..." path for each. UIManager.CreateView uses the
 * last segment of that path as the prefab name for pooling and caching, so two screens sharing it
 * would share pooled and cached instances. Enum members without a case, E_Null included, get an
 * empty string.
 */
using UnityEngine;

public enum UI_Type_Enum
{
    /// <summary>
    /// E_Null is explicitly 0, so a default-initialised UI_Type_Enum means no screen.
    /// UIManager.CreateView returns null for it before any lookup.
    /// </summary>
    E_Null = 0,

    /// <summary>
    /// Later members take implicit consecutive values. Inserting a member in the middle renumbers
    /// every member after it, so any value stored as an integer, such as a serialized Unity field,
    /// would then point to a different screen.
    /// </summary>
    E_Opening,
    E_Logo,
    E_Loading,

    /// <summary>
    /// 引导界面
    /// </summary>
    E_Guide,

    /// <summary>
    /// 菲欧娜庄园
    /// </summary>
    E_Colony,
    E_Game,
    E_Hp,
    E_Armor,
    E_Room,
    E_Path,
    E_Artifact,
    E_Pause,

    /// <summary>
    /// 失败界面
    /// </summary>
    E_Defeat,

    /// <summary>
    /// 重生界面
    /// </summary>
    E_Respawn,

    /// <summary>
    /// 角色界面
    /// </summary>
    E_Character,
    E_Talking,
    E_SubView,
    E_ArtifactRewardView,

    /// <summary>
    /// 胜利界面
    /// </summary>
    E_Victory,


    /// <summary>
    /// 额外道具界面
    /// </summary>
    E_ExtraArtifact,

    /// <summary>
    /// 额外属性界面
    /// </summary>
    E_ExtraProperty,

    /// <summary>
    /// 临时道具界面
    /// </summary>
    E_TemporaryArtifact,

    /// <summary>
    /// 临时道具升级界面
    /// </summary>
    E_TemporaryArtifactUpgrade,

    /// <summary>
    /// 临时武器界面
    /// </summary>
    E_TemporaryWeapon,

    /// <summary>
    /// 临时武器升级界面
    /// </summary>
    E_TemporaryWeaponUpgrade,
}

public class PathTools 
{
    /// <summary>
    /// The returned path is passed unchanged to BundleLoadManager.Load by UIManager, and its final
    /// segment becomes the pool key.
    /// </summary>
    public static string GetPathByUIType(UI_Type_Enum uiType)
    {
        // Starting from an empty string means unmatched types fall through the switch and return
        // "" rather than null. Callers that split the result therefore get a string, not a null
        // reference.
        string path = "";

        switch (uiType) {
            case UI_Type_Enum.E_Opening:
                // Paths follow UI/prefab_ui_<name>. Most names end in "panel", but E_Hp, E_Armor,
                // E_Room, E_Path and E_Artifact do not.
                path = "UI/prefab_ui_openingpanel";
                break;
            case UI_Type_Enum.E_Logo:
                path = "UI/prefab_ui_logopanel";
                break;
            case UI_Type_Enum.E_Loading:
                path = "UI/prefab_ui_loadingpanel";
                break;
            case UI_Type_Enum.E_Guide:
                path = "UI/prefab_ui_guidepanel";
                break;
            case UI_Type_Enum.E_Colony:
                path = "UI/prefab_ui_colonypanel";
                break;
            case UI_Type_Enum.E_Game:
                path = "UI/prefab_ui_gamepanel";
                break;
            case UI_Type_Enum.E_Hp:
                path = "UI/prefab_ui_hp";
                break;
            case UI_Type_Enum.E_Armor:
                path = "UI/prefab_ui_armor";
                break;
            case UI_Type_Enum.E_Room:
                path = "UI/prefab_ui_room";
                break;
            case UI_Type_Enum.E_Path:
                path = "UI/prefab_ui_path";
                break;
            case UI_Type_Enum.E_Artifact:
                path = "UI/prefab_ui_artifact";
                break;
            case UI_Type_Enum.E_Pause:
                path = "UI/prefab_ui_pausepanel";
                break;
            case UI_Type_Enum.E_Defeat:
                path = "UI/prefab_ui_defeatpanel";
                break;
            case UI_Type_Enum.E_Respawn:
                path = "UI/prefab_ui_respawnpanel";
                break;
            case UI_Type_Enum.E_Character:
                path = "UI/prefab_ui_characterpanel";
                break;
            case UI_Type_Enum.E_Talking:
                path = "UI/prefab_ui_talkingpanel";
                break;
            case UI_Type_Enum.E_SubView:
                path = "UI/prefab_ui_subpanel";
                break;
            case UI_Type_Enum.E_ArtifactRewardView:
                path = "UI/prefab_ui_artifactrewardpanel";
                break;
            case UI_Type_Enum.E_Victory:
                path = "UI/prefab_ui_victorypanel";
                break;
            case UI_Type_Enum.E_ExtraArtifact:
                path = "UI/prefab_ui_extraartifactpanel";
                break;
            case UI_Type_Enum.E_ExtraProperty:
                path = "UI/prefab_ui_extrapropertypanel";
                break;
            case UI_Type_Enum.E_TemporaryArtifact:
                path = "UI/prefab_ui_temporaryartifactpanel";
                break;
            case UI_Type_Enum.E_TemporaryArtifactUpgrade:
                path = "UI/prefab_ui_temporaryartifactupgradepanel";
                break;
            case UI_Type_Enum.E_TemporaryWeapon:
                path = "UI/prefab_ui_temporaryweaponpanel";
                break;
            case UI_Type_Enum.E_TemporaryWeaponUpgrade:
                path = "UI/prefab_ui_temporaryweaponupgradepanel";
                break;
        }
        return path;
    }
}
