// Replacement for MoreMountains.InventoryEngine.InventoryItem: an item definition; inventories hold copies with their own Quantity.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class InventoryItem : ScriptableObject
    {
        public string ItemID;
        public string TargetInventoryName = "MainInventory";
        public string ItemName;
        public Sprite Icon;
        public GameObject Prefab;
        public int Quantity = 1;
        public int MaximumStack = 1;

        public Inventory TargetInventory
        {
            get { return Inventory.FindInventory(TargetInventoryName); }
        }

        public virtual bool Pick()
        {
            return true;
        }

        public virtual bool Use()
        {
            return true;
        }
    }
}
