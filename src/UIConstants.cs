/*
 * Holds UI sprite name patterns and fixed UI colours. Sprite entries are either format strings
 * with a {0} slot or prefixes that callers add a suffix to. Colours divide 0 to 255 channel values
 * by 255 to fit Unity's 0 to 1 range.
 */
using UnityEngine;

public static class UIConstants
{
    /// <summary>
    /// Filled with string.Format; with 3 the result is player_3_dash_01.
    /// </summary>
    public const string Sprite_Prefix_Character_Dash = "player_{0}_dash_01" ;  // 角色头像名前缀
    public const string Sprite_Prefix_New_Character_Dash = "new_player_{0}_dash_01";  // 角色头像名前缀 new
    /// <summary>
    /// A prefix, not a format string, so the suffix is appended directly.
    /// </summary>
    public const string Sprite_Prefix_Character_Hand = "player_hand_" ;  // 角色武器手名前缀
    public const string Sprite_Prefix_New_Character_Hand = "new_player_hand_" ;  // 角色武器手名前缀  new

    /// <summary>
    /// Normal and critical damage numbers use separate sprite sets, picked by prefix.
    /// </summary>
    public const string Sprite_Prefix_DamageNumber_Normal = "ui_num_";  // 伤害数-常规
    public const string Sprite_Prefix_DamageNumber_Crictal = "ui_cri_"; // 伤害数-暴击

    public const string Sprite_Prefix_Weapon = "UI_gun_"; // 武器头像名前缀

    // ------------------------------------------------------------ 设置列表相关  
    public static readonly Color Color_UI_ButtonIcon_Enable  = new Color(29f/255f, 230f/255f, 254f/255f); // 按键图标颜色-启用  
    /// <summary>
    /// Grey used for disabled button icons, in contrast to the cyan enabled colour.
    /// </summary>
    public static readonly Color Color_UI_ButtonIcon_Disable = new Color(0.377f, 0.377f, 0.377f);   // 按键图标颜色-禁用  

    public static readonly Color Color_UI_Minimap_Unexplored     = new Color(123f/255f, 123f/255f, 123f/255f);  // 记录地图-未探索的房间
    /// <summary>
    /// Explored rooms are blue; unexplored rooms are grey, and the current room is white.
    /// </summary>
    public static readonly Color Color_UI_Minimap_Explored       = new Color(0,126f/255f,1);  // 记录地图-探索过的房间
    public static readonly Color Color_UI_Minimap_CurrentLocation = Color.white;  // 记录地图-当前所在房间

    public static readonly Color Color_UI_Text_ON  = new Color(46f/255f, 203f/255f, 1f); // 文本颜色-开启 
    public static readonly Color Color_UI_Text_OFF = new Color(134f/255f, 134f/255f, 134f/255f); // 文本颜色-关闭 

    // ------------------------------------------------------------ 绿钻相关 
    public static readonly Color Color_UI_SpaceEssence_Enough    = new Color(46f/255f, 1f, 0.7089f);   // 绿钻数值够用  
    /// <summary>
    /// Red when the balance cannot cover a cost, green when it can.
    /// </summary>
    public static readonly Color Color_UI_SpaceEssence_NotEnough = new Color(1f, 46f/255f, 46f/255f);   // 绿钻数值不够用

    // ------------------------------------------------------------ 主题数值进度相关
    public static readonly Color Color_UI_Progress_Clear   = new Color(1f, 0.869f, 0.316f);  // 进度背景-通过
    /// <summary>
    /// Gold background for a cleared stage, dark blue for one not cleared.
    /// </summary>
    public static readonly Color Color_UI_Progress_NoClear = new Color(0.146f, 0.143f, 0.236f);     // 进度背景-未通关

    // ------------------------------------------------------------ 神器供奉列表相关  
    public static readonly Color Color_UI_ArtifactDonate_Frame_Unlock = new Color(244f / 255, 239 / 255f, 217 / 255f);    // 神器供奉头像框颜色-已解锁
    /// <summary>
    /// At least one operand in each division is a float, so no division is done in integers; 72/255
    /// with both as integers would give 0.
    /// </summary>
    public static readonly Color Color_UI_ArtifactDonate_Frame_Lock   = new Color(84f/255, 72/255f, 56/255f);     // 神器供奉头像框颜色-未解锁

    public static readonly Color Color_UI_ArtifactDonate_Text_Unlock  = new Color(244f/255, 239/255f, 217f/255f);    // 神器供奉文本颜色-已解锁
    /// <summary>
    /// The locked and unlocked text colours match the frame colours above.
    /// </summary>
    public static readonly Color Color_UI_ArtifactDonate_Text_Lock    = new Color(84f/255, 72/255f, 56/255f);     // 神器供奉文本颜色-未解锁

    /// <summary>
    /// Colour of property text before it is enhanced.
    /// </summary>
    public static readonly Color Color_UI_Property_Off = new Color(0.178f, 57f / 255f, 57f / 255f);  // 属性强化文本颜色-未强化
}
