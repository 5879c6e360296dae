// The game's changed InventoryEngine Inventory: slots of item copies, add/remove/use by ID, the static CoinDrop total, saved per name on "Save"/"Load", a new run's starting coins.
using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
    /// <summary>
    /// It registers itself in a static list so FindInventory can reach it by GameObject name. While
    /// enabled it listens to inventory and game events and keeps only those addressed to that name.
    /// </summary>
    public class Inventory : MonoBehaviour, MMEventListener<MMInventoryEvent>, MMEventListener<MMGameEvent>
    {
        /// <summary>
        /// 金币掉落加成, summed by the relics that raise it.
        /// </summary>
        public static float CoinDrop;

        /// <summary>
        /// Each slot holds a copy of an item with its own Quantity, or null when empty.
        /// </summary>
        public InventoryItem[] Content = new InventoryItem[10];
        public GameObject Owner;
        /// <summary>
        /// When false the inventory ignores Save and Load, so it also never receives the starting
        /// coins.
        /// </summary>
        public bool Persistent = true;

        /// <summary>
        /// Save files are named after the GameObject plus .inventory in this folder, so two
        /// inventories with the same name share one file.
        /// </summary>
        protected const string _saveFolderName = "Inventory/";
        protected const string _resourceItemPath = "Data/";
        /// <summary>
        /// This static list is shared by all inventories and can still hold destroyed ones until
        /// FindInventory removes them.
        /// </summary>
        protected static readonly List<Inventory> _inventories = new List<Inventory>();

        [Serializable]
        public class SerializedInventory
        {
            public string[] ItemNames;
            public int[] Quantities;
        }

        /// <summary>
        /// An inventory is named by its GameObject.
        /// </summary>
        public static Inventory FindInventory(string inventoryName)
        {
            // Destroyed Unity objects compare equal to null, so they are dropped first; when names
            // repeat, the first live match wins.
            _inventories.RemoveAll(i => i == null);
            foreach (Inventory inventory in _inventories)
            {
                if (inventory.name == inventoryName)
                {
                    return inventory;
                }
            }
            return null;
        }

        protected virtual void Awake()
        {
            // An inventory with a null Content becomes one with no slots, so AddItem on it returns
            // false.
            if (Content == null)
            {
                Content = new InventoryItem[0];
            }
            if (!_inventories.Contains(this))
            {
                _inventories.Add(this);
            }
        }

        protected virtual void OnDestroy()
        {
            _inventories.Remove(this);
        }

        public int NumberOfFreeSlots
        {
            get
            {
                int free = 0;
                foreach (InventoryItem item in Content)
                {
                    if (item == null)
                    {
                        free++;
                    }
                }
                return free;
            }
        }

        public virtual int GetQuantity(string searchedItemID)
        {
            int total = 0;
            foreach (InventoryItem item in Content)
            {
                if (item != null && item.ItemID == searchedItemID)
                {
                    total += item.Quantity;
                }
            }
            return total;
        }

        public virtual bool HasRoomFor(InventoryItem itemToAdd, int quantity)
        {
            // A MaximumStack below 1 counts as 1. For stack 5, two free slots and one stack of the
            // same ID at 3, room is 10 + 2 = 12.
            int maximumStack = Mathf.Max(1, itemToAdd.MaximumStack);
            int room = NumberOfFreeSlots * maximumStack;
            foreach (InventoryItem item in Content)
            {
                if (item != null && item.ItemID == itemToAdd.ItemID)
                {
                    // Stacks already over the maximum add no room rather than negative room.
                    room += Mathf.Max(0, maximumStack - item.Quantity);
                }
            }
            return room >= quantity;
        }

        /// <summary>
        /// Fills the stacks of the same ID first, then empty slots; false when not all of it fits.
        /// </summary>
        public virtual bool AddItem(InventoryItem itemToAdd, int quantity)
        {
            if (itemToAdd == null || quantity <= 0)
            {
                return false;
            }
            int maximumStack = Mathf.Max(1, itemToAdd.MaximumStack);
            // The first pass tops up existing stacks of the same ID in slot order.
            for (int i = 0; i < Content.Length && quantity > 0; i++)
            {
                InventoryItem item = Content[i];
                if (item != null && item.ItemID == itemToAdd.ItemID && item.Quantity < maximumStack)
                {
                    int added = Mathf.Min(quantity, maximumStack - item.Quantity);
                    item.Quantity += added;
                    quantity -= added;
                }
            }
            // The second pass fills empty slots with new stacks; adding 7 with stack 5 and no
            // partial stack makes stacks of 5 and 2.
            for (int i = 0; i < Content.Length && quantity > 0; i++)
            {
                if (Content[i] == null)
                {
                    // Each slot owns its own copy, so changing Quantity never touches the asset;
                    // the name is reset because Instantiate appends (Clone) and saving stores the
                    // name.
                    InventoryItem copy = Instantiate(itemToAdd);
                    copy.name = itemToAdd.name;
                    copy.Quantity = Mathf.Min(quantity, maximumStack);
                    quantity -= copy.Quantity;
                    Content[i] = copy;
                }
            }
            // Units added before running out of room stay added even when this returns false.
            return quantity == 0;
        }

        public virtual bool RemoveItem(int i, int quantity)
        {
            // An index outside the array, an empty slot or a quantity of zero or less changes
            // nothing and returns false.
            if (i < 0 || i >= Content.Length || Content[i] == null || quantity <= 0)
            {
                return false;
            }
            Content[i].Quantity -= quantity;
            // Taking more than a stack holds just empties that slot; the rest is not taken from
            // other stacks.
            if (Content[i].Quantity <= 0)
            {
                Content[i] = null;
            }
            return true;
        }

        /// <summary>
        /// 使用物品: uses one unit at a time (e.g. spends coins); stops at the first Use that fails.
        /// Nothing is used when the inventory holds less than the quantity.
        /// </summary>
        public virtual bool UseItem(string itemID, int quantity)
        {
            if (quantity <= 0 || GetQuantity(itemID) < quantity)
            {
                return false;
            }
            for (int n = 0; n < quantity; n++)
            {
                // The slot is looked up again for each unit because using the last one in a stack
                // empties that slot; the earlier check guarantees a match, so index is never -1.
                int index = Array.FindIndex(Content, item => item != null && item.ItemID == itemID);
                // When a Use fails, the units already used stay removed.
                if (!Content[index].Use())
                {
                    return false;
                }
                RemoveItem(index, 1);
            }
            return true;
        }

        public virtual void SaveInventory()
        {
            SerializedInventory serialized = new SerializedInventory
            {
                ItemNames = new string[Content.Length],
                Quantities = new int[Content.Length]
            };
            for (int i = 0; i < Content.Length; i++)
            {
                // Empty slots are saved as an empty name with quantity 0, so slot positions
                // survive saving and loading.
                serialized.ItemNames[i] = Content[i] != null ? Content[i].name : "";
                serialized.Quantities[i] = Content[i] != null ? Content[i].Quantity : 0;
            }
            MMSaveLoadManager.Save(serialized, name + ".inventory", _saveFolderName);
        }

        /// <summary>
        /// Items come back from Resources/Data by their asset name.
        /// </summary>
        public virtual void LoadSavedInventory()
        {
            SerializedInventory serialized = (SerializedInventory)MMSaveLoadManager.Load(typeof(SerializedInventory), name + ".inventory", _saveFolderName);
            // A null load result leaves the current slots as they are.
            if (serialized == null)
            {
                return;
            }
            // The number of slots comes from the save, replacing the array size set on the
            // component.
            Content = new InventoryItem[serialized.ItemNames.Length];
            for (int i = 0; i < Content.Length; i++)
            {
                if (string.IsNullOrEmpty(serialized.ItemNames[i]))
                {
                    continue;
                }
                // An item whose asset is no longer in Resources/Data leaves its slot empty.
                InventoryItem asset = Resources.Load<InventoryItem>(_resourceItemPath + serialized.ItemNames[i]);
                if (asset != null)
                {
                    InventoryItem copy = Instantiate(asset);
                    copy.name = asset.name;
                    copy.Quantity = serialized.Quantities[i];
                    Content[i] = copy;
                }
            }
        }

        public virtual void OnMMEvent(MMInventoryEvent inventoryEvent)
        {
            if (inventoryEvent.TargetInventoryName != name)
            {
                return;
            }
            if (inventoryEvent.InventoryEventType == MMInventoryEventType.Pick)
            {
                // The AddItem result is ignored, so a pick that does not fully fit keeps only the
                // part that fitted.
                AddItem(inventoryEvent.EventItem, inventoryEvent.Quantity);
            }
        }

        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            if (!Persistent)
            {
                return;
            }
            switch (gameEvent.EventName)
            {
                case "Save":
                    SaveInventory();
                    break;
                case "Load":
                    // Loading replaces the slots first, so the starting coins are added on top of
                    // what was saved.
                    LoadSavedInventory();
                    // 新一局：金币所在的背包发初始金币，之后的楼层沿用存档
                    if (GameManager.InitCoin)
                    {
                        InventoryItem coin = Resources.Load<InventoryItem>(_resourceItemPath + "data_item_coin");
                        // Only the inventory that is the coin's TargetInventoryName takes the
                        // coins and clears the flag, so the grant happens once even with several
                        // inventories.
                        if (coin.TargetInventoryName == name)
                        {
                            AddItem(coin, GameConstants.InitCoin);
                            GameManager.InitCoin = false;
                        }
                    }
                    break;
            }
        }

        protected virtual void OnEnable()
        {
            // Listening only while enabled means a disabled inventory misses Pick, Save and Load
            // events.
            this.MMEventStartListening<MMInventoryEvent>();
            this.MMEventStartListening<MMGameEvent>();
        }

        protected virtual void OnDisable()
        {
            this.MMEventStopListening<MMInventoryEvent>();
            this.MMEventStopListening<MMGameEvent>();
        }
    }
}
