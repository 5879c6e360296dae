using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// An extension of the InventoryItem class that adds "health" properties.
	/// Create from the inspector, Assets>Create>MoreMountains>TopDownEngine>InventoryEngineHealth, and customize properties.
	/// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryEngineHealth", menuName = "MoreMountains/TopDownEngine/InventoryEngineHealth", order = 1)]
    public class InventoryEngineHealth : InventoryItem
    {
	    [Header("Health")]
	    [MMInformation("Here you need specify the amount of health gained when using this item.",MMInformationAttribute.InformationType.Info,false)]
	    /// the amount of health obtained when using this item
	    public int HealthBonus;

	    /// <summary>
	    /// On Use, tries to find a Health component on its target inventory owner and gets health
	    /// </summary>
	    /// <returns></returns>
	    public override bool Use()
	    {
		    // base.Use runs before the owner check, so it happens even when the heal fails and
		    // false is returned.
		    base.Use ();
		    if (TargetInventory.Owner == null)
		    {
			    return false;
		    }
		    Health characterHealth = TargetInventory.Owner.GetComponent<Health> ();
		    if (characterHealth != null)
		    {
			    // The inventory's GameObject is passed as the instigator of the heal.
			    characterHealth.GetHealth(HealthBonus, TargetInventory.gameObject);
			    return true;
		    }
		    return false;
	    }
    }
}
