// A weapon chest: Setup stores the weapon it holds; the chest's own key zone opens it (Open), dropping that weapon's pickup once.
using MoreMountains.TopDownEngine;
using UnityEngine;

public class KeyOperatedWeaponChest : MonoBehaviour
{
    public InventoryWeapon Weapon;

    protected virtual void Start()
    {
        // 用钥匙开启宝箱的开关区域时打开宝箱
        GetComponent<KeyOperatedZone>().OnActivation.AddListener(Open);
    }

    public void Setup(InventoryWeapon weapon)
    {
        Weapon = weapon;
    }

    public void Open()
    {
        Instantiate(Weapon.Prefab, transform.position, Quaternion.identity);
        // 打开过的宝箱不再响应
        GetComponent<KeyOperatedZone>().Activable = false;
    }
}
