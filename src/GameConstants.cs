/*
 * Holds fixed game-design numbers, including shop prices, unlock and upgrade costs, damage and
 * health multipliers, drop rates, score ranges, and resource paths and keys. Each value is a
 * compile-time constant or a static readonly array that other code reads by name or by index.
 * Arrays indexed by tier, such as the weapon price and unlock tables, depend on their element
 * order.
 */
using UnityEngine;

public static class GameConstants
{
    #region 游戏设计数值
    /// <summary>
    /// Starting coin amount.
    /// </summary>
    public const int InitCoin = 120; // 初始金币数

    /// <summary>
    /// The daily ad reward count and the amount per view are both shown in the NPC ad offer, and
    /// the amount is added to the saved balance after each completed view.
    /// </summary>
    public const int Free_SpaceEssence_Times = 3; // 广告每日观看的免费绿钻次数
    public const int Free_SpaceEssence = 500; // 广告免费获得的绿钻

    public const int Price_Aid_01 = 50; // 金币商店-生命药水（道具）
    public const int Price_Aid_02 = 25; // 金币商店-食物（道具）
    public const int Price_Armor = 40; // 金币商店-补充护甲
    public const int Price_Ammo = 50;  // 金币商店-补充弹药
    public const int Price_Key = 75;  // 金币商店-补充钥匙
    public const int Price_Respawn = 500; // 金币商店-升阶时的复活费用

    /// <summary>
    /// Five weapon prices that increase with each entry; callers pick one by index.
    /// </summary>
    public static readonly int[] Price_Weapon = new int[] { 60, 72, 86, 103, 124 };

    /// <summary>
    /// Index 0 costs nothing, so the lowest grade needs no unlock; for example grade 2 costs 8000.
    /// </summary>
    public static readonly int[] Unlock_Price = new int[] { 0, 5000, 8000, 10000, 12000 }; // 武器解锁绿钻价格  下标与武器品阶正好一致
    /// <summary>
    /// Read by the same grade index as the unlock table; index 0 is free.
    /// </summary>
    public static readonly int[] Upgrade_Price = new int[] { 0, 2000, 5000, 12000, 20000 }; // 武器升级绿钻价格

    /// <summary>
    /// A critical hit doubles damage, for example 10 becomes 20.
    /// </summary>
    public const int DamageRatio_Critical = 2;  // 暴击伤害倍率
    public const float DamageRatio_Artifact_09 = 1.5f;
    public const float DamageRatio_Artifact_23 = 0.5f;  // 伤害降低 和 减伤，取0.5  限伤，取0.25
    /// <summary>
    /// Multiplies damage by 1.25, so 8 becomes 10.
    /// </summary>
    public const float DamageRatio_Artifact_28 = 1.25f; // 本次进入第X个区域前
    public const float DamageRatio_Artifact_41 = 1.5f; // 魔法伤害

    /// <summary>
    /// Elite enemies get double health, so 50 becomes 100.
    /// </summary>
    public const float HpRatio_EliteEnemy = 2f;  // 精英敌人血量倍增系数
    public const float DropRatio_Ammo = 30f; // 掉落弹药机率
    public const float DropRatio_Key = 2.5f; // 掉落钥匙机率

    /// <summary>
    /// The four coin tiers are the squares of 1 to 4.
    /// </summary>
    public static readonly int[] Coin_Values = new int[]{ 1, 4, 9, 16 };  // 分级金币      

    public const int Reward_Coin_Enemy = 1;       // 常规收获    
    public const int Reward_Coin_EliteEnemy = 2;  // 精英怪收获

    /// <summary>
    /// Scale used for large elite enemies, 20% bigger than normal size.
    /// </summary>
    public const float EliteEnemy_BodyType = 1.2f; // 大型精英怪的Size

    #endregion

    #region 游戏设计参数

    // 得分标准
    public const int Score_PassRoom_Min = 68; // 通过1个房间得分 最小值
    /// <summary>
    /// Each score pair gives an inclusive min and max range for one scoring event.
    /// </summary>
    public const int Score_PassRoom_Max = 98; // 通过1个房间得分 最大值
    public const int Score_DefeatBoss_Min = 12; // 击杀1个boss得分 最小值
    public const int Score_DefeatBoss_Max = 18; // 击杀1个boss得分 最大值
    public const int Score_GainArtifact_Min = 6; // 收集1个神器得分 最小值
    public const int Score_GainArtifact_Max = 9; // 收集1个神器得分 最大值

    // 游戏场景标题
    public static readonly string[] Game_Scene_Name = new string[] { "剧毒丛林深处" , "邪眼聚集地", "炎魔火山洞穴", "沙漠拾荒营地", "废弃晶矿场"};
    #endregion

    // 渐变背景色
    public static readonly Color[][] Color_Gradient_Bg = new Color[][]  {
        new Color[]{
            new Color(20f/255f,96f/255f,92f/255f),
            new Color(123f / 255f , 144f/ 255f , 111f / 255f)
            },
        new Color[]{
            new Color(31f/255f,31f/255f,31f/255f),
            new Color(75f/255f,40f/255f,40f/255f)
            },
        new Color[]{
            new Color(0.2616f, 0.2753f, 0.3773f),
            new Color(0.5471f, 0.2625f, 0.2038f)
            },
        new Color[]{
            new Color(207/255f,124f/255f,61f/255f),
            new Color(115f/255f,68f/255f,79f/255f)
            },
        new Color[]{
            new Color(0,0,0),
            new Color(0.3604485f, 0.8777547f, 0.9433962f)
            },
        };

    #region ------------------------------------------------- 挂载数据脚本

    /// <summary>
    /// A suffix is appended to this prefix to build a weapon pickup prefab name.
    /// </summary>
    public const string Prefab_Prefix_Weapon_Picker = "prefab_picker_weapon_"; // 武器拾取物路径前缀

    public const string Prefab_WeakBullet = "prefab_bullet_00_00"; // 武器默认弹药名称

    #endregion

    #region ------------------------------------------------- Data文件夹路径

    // -------------------- 文件夹前缀
    public const string Data_Folder_Prefix = "Data/"; // Resource目录下数据脚本文件夹前缀

    // -------------------- 文件名前缀
    public const string Data_Weapon_Prefix = "data_weapon_"; // 武器数据文件名称前缀

    // -------------------- 文件路径
    public const string Data_Coin = "Data/data_item_coin"; // 金币数据文件路径

    #endregion

    // -------------------- 以下配置数据于对应数据类型有关

    public const string Data_Id_Coin = "coin";  // 金币数据主键
    /// <summary>
    /// Keys that look up the coin and key entries in item data.
    /// </summary>
    public const string Data_Id_Key = "key";  // 钥匙数据主键

}
