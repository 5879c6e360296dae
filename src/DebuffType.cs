/// <summary>
/// Debuff kinds; DebuffType_Nothing is listed first, so it is the default zero value.
/// </summary>
public enum DebuffType
{
    DebuffType_Nothing,
    DebuffType_Fire,
    DebuffType_Mud,
    DebuffType_Poison
}
