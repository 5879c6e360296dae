/*
 * Collects fixed string keys, grouped by region, for global guide and progress flags, the current
 * world and level, character and weapon state, donations and artifacts. Keys that vary per
 * character or per temporary weapon are kept in arrays whose positions line up with each other, so
 * one index picks the matching key in every array of that group. Each constant is only a key name;
 * none of the values it names are held here.
 */
using MoreMountains.Tools;


public static class Datas
{
    #region 全局数据
    /// <summary>
    /// The inline comments in this class describe what each key's value means, and the key text
    /// matches the constant name in every case.
    /// </summary>
    public const string CG = "CG";//是否播放过动画
    public const string GuideIndex = "GuideIndex";//引导步骤
    public const string ChallengeGuide = "ChallengeGuide";//是否挑战引导
    public const string CoinGuide = "CoinGuide";//是否爆金币引导
    public const string ShopGuide = "ShopGuide";//是否商人引导
    public const string TreasureGuide = "TreasureGuide";//是否宝箱引导
    public const string WeaponGuide = "WeaponGuide";//是否武器开箱引导
    public const string SpaceEssence = "SpaceEssence";//修复仪器数量

    
    #endregion

    #region Tilemap
    public const string CurrentWorld = "CurrentWorld";//当前所在世界
    public const string CurrentLevel = "CurrentLevel";//当前关卡编号
    #endregion

    #region 游戏内角色数据
    /// <summary>
    /// Holds six keys, so valid indices are 0 to 5, and index 0 is "Character1Unlock". Because the
    /// array is static readonly, only the reference is fixed and its elements could still be
    /// reassigned.
    /// </summary>
    public static readonly string[] CharacterUnlock = { "Character1Unlock","Character2Unlock","Character3Unlock","Character4Unlock","Character5Unlock","Character6Unlock" };//角色是否解锁

    public const string CharacterId = "CharacterId";//当前角色ID
    /// <summary>
    /// Lines up with CharacterUnlock by index, so index 2 names "Character3Lv" here and
    /// "Character3Unlock" there.
    /// </summary>
    public static readonly string[] CharacterLv = { "Character1Lv","Character2Lv","Character3Lv","Character4Lv","Character5Lv","Character6Lv" };//角色等级

    public const string CurrentHealth = "CurrentHealth";//当前生命
    public const string MaximumHealth = "MaximumHealth";//最大生命
    public const string CurrentArmor = "CurrentArmor";//当前护甲
    public const string MaximumArmor = "MaximumArmor";//最大护甲

    public const string ArtifactList = "ArtifactList";//持有神器
    #endregion

    #region 游戏内武器数据
    public const string WeaponIndex = "WeaponIndex";//武器编号
    #endregion

    #region 捐赠
    public const string FreeSpaceEssenceDay = "FreeSpaceEssenceDay";//每日献精上次刷新记录
    public const string FreeSpaceEssenceTimes = "FreeSpaceEssenceTimes";//每日献精已刷新的次数

    /// <summary>
    /// The three TemporaryWeapon arrays share the order 8, 10, 4. For example, index 1 gives
    /// "TemporaryWeapon10Lv", "TemporaryWeapon10Actived" and "TemporaryWeapon10Progress", so
    /// reordering one array without the others would mismatch them.
    /// </summary>
    public static readonly string[] TemporaryWeaponLv = { "TemporaryWeapon8Lv", "TemporaryWeapon10Lv", "TemporaryWeapon4Lv" };
    public static readonly string[] TemporaryWeaponActived = { "TemporaryWeapon8Actived", "TemporaryWeapon10Actived", "TemporaryWeapon4Actived" };
    public static readonly string[] TemporaryWeaponProgress = { "TemporaryWeapon8Progress", "TemporaryWeapon10Progress", "TemporaryWeapon4Progress" };

    public const string ExtraArtifactDonateAd = "ExtraArtifactDonateAd";//是否解锁普通神器捐赠额外进度

    public const string ExtraArtifactProgress = "ExtraArtifactProgress";//神器进度

    /// <summary>
    /// Artifacts 71 and 72 each get separate constants for level, owned state and the extra-damage
    /// flag, instead of arrays.
    /// </summary>
    public const string TemporaryArtifact71Lv = "TemporaryArtifact71Lv";//神器71的等级
    public const string TemporaryArtifact72Lv = "TemporaryArtifact72Lv";//神器72的等级

    public const string TemporaryArtifact71Actived = "TemporaryArtifact71Actived";//是否拥有神器71
    public const string TemporaryArtifact72Actived = "TemporaryArtifact72Actived";//是否拥有神器72


    public const string TemporaryArtifact71Ad = "TemporaryArtifact71Ad";//是否额外伤害神器71
    public const string TemporaryArtifact72Ad = "TemporaryArtifact72Ad";//是否额外伤害神器72



    #endregion

    #region 神器数据

    /// <summary>
    /// These three keys have no inline comments.
    /// </summary>
    public const string ExtraHealth = "ExtraHealth";
    public const string ExtraArmor = "ExtraArmor";
    public const string ExtraMagazine = "ExtraMagazine";
    #endregion
}
