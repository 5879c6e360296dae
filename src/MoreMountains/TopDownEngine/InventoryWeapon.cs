// The game's version of TopDownEngine's InventoryWeapon: a weapon item with the stats the pause screen shows and its quality tier.
using MoreMountains.InventoryEngine;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [CreateAssetMenu(fileName = "InventoryWeapon", menuName = "MoreMountains/TopDownEngine/InventoryWeapon", order = 2)]
    public class InventoryWeapon : InventoryItem
    {
        [Header("Weapon")]
        public Weapon EquippableWeapon;

        [Header("属性")]
        public int Damage;
        public float FireRate;
        public float BulletSpeed;
        public float ReloadTime;
        public int Ammo;
        public int MaxAmmo;
        public float Accuracy;
        public float KnockBackForce;
        public int CriticalRate;
        public string TriggerMode;
        // 品质档次，从 1 开始
        public int Quality = 1;
    }
}
