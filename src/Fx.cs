/// <summary>
/// Holds fifteen string constants, each a lowercase key starting with "prefab_fx_". Because they
/// are const, their values are copied into calling code at compile time, so changing one means
/// rebuilding the callers. Most values repeat the field name in lowercase. The bullet explosion key
/// instead places "explosion" after "07", and both pick keys end in "_explosion". The three special
/// terrain keys have the same names as the three non-Nothing debuff kinds.
/// </summary>
public static class Fx
{ 
    public const string Fx_DamageNumber = "prefab_fx_damagenumber";
    public const string Fx_EnemySpawn = "prefab_fx_enemyspawn";
    public const string Fx_Artifact_09 = "prefab_fx_artifact_09";
    public const string Fx_Artifact_23 = "prefab_fx_artifact_23";
    public const string Fx_Artifact_33 = "prefab_fx_artifact_33";
    public const string Fx_Artifact_41 = "prefab_fx_artifact_41";
    public const string Fx_Artifact_71 = "prefab_fx_artifact_71";
    public const string Fx_Artifact_72 = "prefab_fx_artifact_72";
    public const string Fx_Bullet_Explosion_07 = "prefab_fx_bullet_07_explosion";
    public const string Fx_Pick_Aid = "prefab_fx_pickaid_explosion";
    public const string Fx_Pick_Armor = "prefab_fx_pickarmor_explosion";
    public const string Fx_SpecialTerrain_Fire = "prefab_fx_specialterrain_fire";
    public const string Fx_SpecialTerrain_Mud = "prefab_fx_specialterrain_mud";
    public const string Fx_SpecialTerrain_Poison = "prefab_fx_specialterrain_poison";
    public const string Fx_Grave = "prefab_fx_grave";
} 
