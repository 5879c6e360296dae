// A hero's data asset: texts, icons and the property levels the character screens draw.
using UnityEngine;

public class CharacterData : BaseData
{
    public string ShortDescription;
    public string Description;
    public string PassiveSkillName;
    public string PassiveSkillInfo;
    public Sprite LockIcon;
    public Sprite[] WeaponIcons;
    public int hp;
    public int armor;
    public int attack;
    public int attackspeed;
    public int magazine;
    public int speed;
}
