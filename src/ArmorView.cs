/*
 * A view with no behaviour of its own beyond what BaseView provides.
 */
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ArmorView : BaseView
{
    public ArmorView()
    {
    }
}
