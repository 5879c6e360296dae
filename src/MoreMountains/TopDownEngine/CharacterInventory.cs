// The game's version of TopDownEngine's CharacterInventory: links the main and weapon inventories, equips the weapon slot, switches slots, names the weapon reward.
using MoreMountains.InventoryEngine;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// ProcessAbility calls RefreshEquippedWeapon every frame, so any change to the weapon
    /// inventory is equipped on the next frame without an event. For the player in a level, coin
    /// and key counts go to the HUD only when they change.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Abilities/Character Inventory")]
    public class CharacterInventory : CharacterAbility
    {
        [Header("Inventories")]
        public string MainInventoryName = "MainInventory";
        public string WeaponInventoryName = "WeaponInventory";
        public InventoryWeapon AutoEquipWeaponOnStart;
        public string CoinID = "coin";
        public string KeyID = "key";

        public Inventory MainInventory { get; set; }
        public Inventory WeaponInventory { get; set; }
        public int CurrentWeaponSlot { get; protected set; }

        protected CharacterHandleWeapon _handleWeapon;
        protected InventoryWeapon _equippedItem;
        protected InventoryWeapon _otherItem;
        /// <summary>
        /// Starts at -1 so the first count read differs and is sent.
        /// </summary>
        protected int _shownCoins = -1;
        protected int _shownKeys = -1;
        /// <summary>
        /// True only for the player in a scene with a LevelManager. It gates the saved slot restore
        /// and the coin and key updates.
        /// </summary>
        protected bool _inLevel;

        protected override void Initialization()
        {
            base.Initialization();
            _handleWeapon = GetComponent<CharacterHandleWeapon>();
            GrabInventories();
            bool isPlayer = _character != null && _character.CharacterType == Character.CharacterTypes.Player;
            _inLevel = isPlayer && FindObjectOfType<LevelManager>() != null;
            if (_inLevel && ES3.KeyExists(Datas.WeaponIndex))
            {
                // This is the slot saved by Character.Save. If that slot is now empty,
                // RefreshEquippedWeapon falls back to the first weapon.
                CurrentWeaponSlot = ES3.Load<int>(Datas.WeaponIndex);
            }
            // The starting weapon is added only when the weapon inventory holds no weapon, so an
            // inventory that already has one is not given another.
            if (WeaponInventory != null && AutoEquipWeaponOnStart != null && FirstWeaponSlot() < 0)
            {
                WeaponInventory.AddItem(AutoEquipWeaponOnStart, 1);
            }
            RefreshEquippedWeapon();
        }

        protected virtual void GrabInventories()
        {
            if (MainInventory == null)
            {
                MainInventory = Inventory.FindInventory(MainInventoryName);
            }
            if (MainInventory != null)
            {
                // Owner is set whether the inventory was found here or assigned before.
                MainInventory.Owner = gameObject;
            }
            if (WeaponInventory == null)
            {
                WeaponInventory = Inventory.FindInventory(WeaponInventoryName);
            }
            if (WeaponInventory != null)
            {
                WeaponInventory.Owner = gameObject;
            }
        }

        protected virtual InventoryWeapon SlotItem(int slot)
        {
            if (WeaponInventory == null || WeaponInventory.Content == null || slot < 0 || slot >= WeaponInventory.Content.Length)
            {
                return null;
            }
            // An empty slot or any non-weapon item counts as null.
            return WeaponInventory.Content[slot] as InventoryWeapon;
        }

        protected virtual int FirstWeaponSlot()
        {
            if (WeaponInventory == null || WeaponInventory.Content == null)
            {
                return -1;
            }
            for (int i = 0; i < WeaponInventory.Content.Length; i++)
            {
                if (SlotItem(i) != null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the lowest occupied slot other than the current one. With weapons in slots 0 and
        /// 2 and current slot 0 it returns 2; from slot 2 it returns 0.
        /// </summary>
        protected virtual int OtherWeaponSlot()
        {
            if (WeaponInventory == null || WeaponInventory.Content == null)
            {
                return -1;
            }
            for (int i = 0; i < WeaponInventory.Content.Length; i++)
            {
                if (i != CurrentWeaponSlot && SlotItem(i) != null)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 当前栏位的武器有变化时装备它（栏位空则退到第一把武器）；它或另一把武器有变化时刷新两个武器图标
        /// </summary>
        public virtual void RefreshEquippedWeapon()
        {
            if (SlotItem(CurrentWeaponSlot) == null)
            {
                int first = FirstWeaponSlot();
                if (first < 0)
                {
                    // With no weapon at all, nothing changes and no icon is sent.
                    return;
                }
                CurrentWeaponSlot = first;
            }
            InventoryWeapon item = SlotItem(CurrentWeaponSlot);
            InventoryWeapon other = SlotItem(OtherWeaponSlot());
            // Items are compared by reference against what was last applied, so an unchanged
            // inventory costs only lookups each frame and sends no events.
            if (item == _equippedItem && other == _otherItem)
            {
                return;
            }
            _otherItem = other;
            // Only the second weapon changed, so the icons are refreshed without re-equipping.
            if (item == _equippedItem)
            {
                UpdateWeaponDisplay();
                return;
            }
            _equippedItem = item;
            // _equippedItem is already recorded here, so an item without an EquippableWeapon is
            // not retried on later frames.
            if (_handleWeapon != null && item.EquippableWeapon != null)
            {
                // Passing ItemID keys the instance by level, so two levels of one prefab keep
                // separate ammo.
                _handleWeapon.ChangeWeapon(item.EquippableWeapon, item.ItemID);
                // Applied even when ChangeWeapon returned early because that instance was already
                // in hand.
                _handleWeapon.CurrentWeapon.ApplyWeaponData(item);
            }
            UpdateWeaponDisplay();
        }

        public virtual void SwitchWeapon()
        {
            int other = OtherWeaponSlot();
            if (other < 0)
            {
                return;
            }
            CurrentWeaponSlot = other;
            RefreshEquippedWeapon();
        }

        protected virtual void UpdateWeaponDisplay()
        {
            // Icons go to the HUD for the player only.
            if (_character == null || _character.CharacterType != Character.CharacterTypes.Player || _equippedItem == null)
            {
                return;
            }
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateFirstWeapon, new object[] { _equippedItem.Icon });
            InventoryWeapon other = SlotItem(OtherWeaponSlot());
            if (other == null)
            {
                // The payload is a shown flag, icon, current ammo and max ammo; false hides the
                // second slot.
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateSecondWeapon, new object[] { false, null, 0, 0 });
                return;
            }
            Weapon instance = _handleWeapon != null ? _handleWeapon.GetInstance(other.EquippableWeapon, other.ItemID) : null;
            // Until the other weapon has been equipped once, its item values serve as both
            // numbers: Ammo 12 and MaxAmmo 60 show 72 of 72.
            int current = other.Ammo + other.MaxAmmo;
            int max = current;
            if (instance != null)
            {
                int reserve = instance.WeaponAmmo != null ? instance.WeaponAmmo.CurrentAmmoAvailable : 0;
                int maxReserve = instance.WeaponAmmo != null ? instance.WeaponAmmo.MaxAmmo : 0;
                // Once an instance exists, live values are used instead: 8 loaded plus 40 in
                // reserve, over a 12 magazine plus 60 reserve, shows 48 of 72.
                current = instance.CurrentAmmoLoaded + reserve;
                max = instance.MagazineSize + maxReserve;
            }
            // The maximum is kept at least 1, for example for a weapon with no magazine and no
            // reserve.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateSecondWeapon, new object[] { true, other.Icon, current, Mathf.Max(1, max) });
        }

        protected override void HandleInput()
        {
            if (_inputManager.SwitchWeaponButton.State == InputManager.ButtonStates.ButtonDown)
            {
                SwitchWeapon();
            }
        }

        /// <summary>
        /// 跟随武器栏变化换装；关卡内玩家的金币和钥匙数量变化时刷新界面
        /// </summary>
        public override void ProcessAbility()
        {
            // Runs for AI characters too; only the coin and key part is limited to the player in a
            // level.
            RefreshEquippedWeapon();
            if (!_inLevel || MainInventory == null)
            {
                return;
            }
            int coins = MainInventory.GetQuantity(CoinID);
            if (coins != _shownCoins)
            {
                _shownCoins = coins;
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { coins });
            }
            int keys = MainInventory.GetQuantity(KeyID);
            if (keys != _shownKeys)
            {
                _shownKeys = keys;
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateKey, new object[] { keys });
            }
        }

        /// <summary>
        /// 武器奖励："编号_等级"，取当前武器的编号、等级加一（最高 5 级），如 data_weapon_02_01 得 "02_02"；没有武器时为 "02_01"
        /// </summary>
        public virtual string GetWeaponRewardName()
        {
            // Falls back to the first weapon slot when nothing has been equipped yet.
            InventoryWeapon weapon = _equippedItem != null ? _equippedItem : SlotItem(FirstWeaponSlot());
            if (weapon != null)
            {
                // Uses the asset name when it starts with the weapon data prefix, and the ItemID
                // otherwise.
                string source = weapon.name != null && weapon.name.StartsWith(GameConstants.Data_Weapon_Prefix) ? weapon.name : weapon.ItemID;
                string[] parts = source != null ? source.Split('_') : new string[0];
                int id;
                int level;
                // The last two underscore-separated parts are read as id and level, so
                // "data_weapon_02_05" gives 2 and 5, and the next level is clamped to 5. A source
                // that does not parse falls through to the default.
                if (parts.Length >= 2 && int.TryParse(parts[parts.Length - 2], out id) && int.TryParse(parts[parts.Length - 1], out level))
                {
                    // "00" pads to two digits: id 2 gives "02", while 123 stays "123".
                    return id.ToString("00") + "_" + Mathf.Clamp(level + 1, 1, 5).ToString("00");
                }
            }
            return "02_01";
        }
    }
}
