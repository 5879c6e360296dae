// Replacement for MoreMountains.InventoryEngine.ItemPicker: puts Quantity of its Item into the item's target inventory when picked (the pickable item on the same object calls Pick).
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    public class ItemPicker : MonoBehaviour
    {
        public InventoryItem Item;
        public int Quantity = 1;

        protected Inventory _targetInventory;

        public virtual bool Pickable()
        {
            if (Item == null)
            {
                return false;
            }
            _targetInventory = Inventory.FindInventory(Item.TargetInventoryName);
            return _targetInventory != null && _targetInventory.HasRoomFor(Item, Quantity);
        }

        public virtual void Pick()
        {
            if (!Pickable())
            {
                return;
            }
            _targetInventory.AddItem(Item, Quantity);
            Item.Pick();
            PickSuccess();
        }

        protected virtual void PickSuccess()
        {
        }
    }
}
