// Replacement for MoreMountains.InventoryEngine.MMInventoryEvent: inventory signals sent through MMEventManager (Pick adds the item to the named inventory).
using MoreMountains.Tools;

namespace MoreMountains.InventoryEngine
{
    public enum MMInventoryEventType
    {
        Pick
    }

    public struct MMInventoryEvent
    {
        public MMInventoryEventType InventoryEventType;
        public string TargetInventoryName;
        public InventoryItem EventItem;
        public int Quantity;

        /// <summary>
        /// The slot and index arguments are dropped here, while the library's event keeps them as
        /// its Slot and Index fields.
        /// </summary>
        public MMInventoryEvent(MMInventoryEventType eventType, object slot, string targetInventoryName, InventoryItem eventItem, int quantity, int index)
        {
            InventoryEventType = eventType;
            TargetInventoryName = targetInventoryName;
            EventItem = eventItem;
            Quantity = quantity;
        }

        public static void Trigger(MMInventoryEventType eventType, object slot, string targetInventoryName, InventoryItem eventItem, int quantity, int index)
        {
            MMEventManager.TriggerEvent(new MMInventoryEvent(eventType, slot, targetInventoryName, eventItem, quantity, index));
        }
    }
}
