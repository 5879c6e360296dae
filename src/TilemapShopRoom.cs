/*
 * Shop room that initializes its shop only on the first player entry. Setup must run before then,
 * because ActiveZone calls shop.Initialization.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TilemapShopRoom : TilemapRoom
{
    public PropShop shop;
    protected bool isDisable = false;

    public void Setup(PropShop shop)
    {
        this.shop = shop;
    }

    protected override void ActiveZone()
    {
        base.ActiveZone();
        if (!isDisable)
        {
            isDisable = true;
            shop.Initialization();
        }
    }
}
