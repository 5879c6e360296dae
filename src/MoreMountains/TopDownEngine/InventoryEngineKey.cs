using MoreMountains.Tools;
using MoreMountains.InventoryEngine;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// A simple extension of the InventoryItem class for keys, doesn't add any property to the base class.
	/// Create from the inspector, Assets>Create>MoreMountains>TopDownEngine>InventoryEngineKey, and customize properties.
	/// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryEngineKey", menuName = "MoreMountains/TopDownEngine/InventoryEngineKey", order = 1)]
    public class InventoryEngineKey : InventoryItem
    {
	    /// <summary>
	    /// On Use, just sets return to true
	    /// </summary>
	    /// <returns><c>true</c>, if use was successful, <c>false</c> if not.</returns>
		public override bool Use()
		{
			// Always returns true. No owner or target is checked, so using a key never fails here.
			base.Use ();
			return true;
		}
    }    
}
