using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// An extension of the InventoryItem class that adds "armor" properties.
	/// Create from the inspector, Assets>Create>MoreMountains>TopDownEngine>InventoryEngineArmor, and customize properties.
	/// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryEngineArmor", menuName = "MoreMountains/TopDownEngine/InventoryEngineArmor", order = 1)]
    public class InventoryEngineArmor : InventoryItem
    {
	    [Header("Armor")]
	    [MMInformation("Here you need specify the amount of health gained when using this item.",MMInformationAttribute.InformationType.Info,false)]
	    /// the amount of armor obtained when using this item
	    public int ArmorBonus;

	    /// <summary>
	    /// On Use, tries to find a Health component on its target inventory owner and gets armor
	    /// </summary>
	    /// <returns></returns>
	    public override bool Use()
	    {
		    // base.Use runs first, even when no owner or Health turns up. In that case false is
		    // returned so the caller can treat the use as failed.
		    base.Use ();
		    if (TargetInventory.Owner == null)
		    {
			    return false;
		    }
		    // we pass all the parameters relative to shield
		    Health characterHealth = TargetInventory.Owner.GetComponent<Health> ();
		    if (characterHealth != null)
		    {
			    // Passes null as the instigator, whereas the health item passes the inventory's
			    // GameObject.
			    characterHealth.GetArmor(ArmorBonus, null);
			    return true;
		    }
		    return false;
	    } 
    }    
}
