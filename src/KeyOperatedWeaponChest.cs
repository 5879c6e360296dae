// A weapon chest: Setup stores the weapon it holds; Open (bound to the chest's key zone) drops that weapon's pickup.
using MoreMountains.TopDownEngine;
using UnityEngine;

public class KeyOperatedWeaponChest : MonoBehaviour
{
    public InventoryWeapon Weapon;

    public void Setup(InventoryWeapon weapon)
    {
        Weapon = weapon;
    }

    public void Open()
    {
        Instantiate(Weapon.Prefab, transform.position, Quaternion.identity);
    }
}
