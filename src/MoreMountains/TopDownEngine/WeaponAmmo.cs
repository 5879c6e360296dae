// The game's version of TopDownEngine's WeaponAmmo: the weapon's reserve ammo, reloads into the magazine, refills by amount or ratio.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [AddComponentMenu("TopDown Engine/Weapons/Weapon Ammo")]
    public class WeaponAmmo : MonoBehaviour
    {
        public int MaxAmmo = 100;
        /// <summary>
        /// These are the reserve rounds outside the magazine. Initialization sets them to MaxAmmo
        /// only the first time, so later changes to MaxAmmo don't refill them; ApplyWeaponData sets
        /// both values.
        /// </summary>
        public int CurrentAmmoAvailable;

        protected Weapon _weapon;
        protected bool _initialized;

        protected virtual void Awake()
        {
            // Weapon.Initialization also calls this method, and the _initialized flag keeps the
            // second call from resetting the reserve.
            Initialization();
        }

        public virtual void Initialization()
        {
            if (_initialized)
            {
                return;
            }
            _weapon = GetComponent<Weapon>();
            CurrentAmmoAvailable = MaxAmmo;
            _initialized = true;
        }

        public virtual bool EnoughAmmoToReload()
        {
            return CurrentAmmoAvailable > 0;
        }

        /// <summary>
        /// 从备弹装填弹夹
        /// </summary>
        public virtual void FillWeaponWithAmmo()
        {
            if (_weapon == null)
            {
                return;
            }
            // Example: magazine 12, 3 loaded and 5 in reserve moves 5, leaving 8 loaded and 0 in
            // reserve. If the magazine is over capacity, the result is negative and nothing moves.
            int moved = Mathf.Min(_weapon.MagazineSize - _weapon.CurrentAmmoLoaded, CurrentAmmoAvailable);
            if (moved > 0)
            {
                CurrentAmmoAvailable -= moved;
                _weapon.CurrentAmmoLoaded += moved;
            }
            _weapon.UpdateAmmoDisplay();
        }

        /// <summary>
        /// 按发数补充备弹
        /// </summary>
        public virtual void FillAmmo(int amount)
        {
            // The result is clamped to the range 0 to MaxAmmo, so a negative amount removes ammo
            // but never goes below 0.
            CurrentAmmoAvailable = Mathf.Clamp(CurrentAmmoAvailable + amount, 0, MaxAmmo);
            if (_weapon != null)
            {
                _weapon.UpdateAmmoDisplay();
            }
        }

        /// <summary>
        /// 按最大备弹的比例补充，如 0.5 补一半
        /// </summary>
        public virtual void FillAmmo(float ratio)
        {
            // CeilToInt rounds up. Example: MaxAmmo 100 with a ratio of 0.333 gives 33.3, which
            // adds 34 rounds.
            FillAmmo(Mathf.CeilToInt(MaxAmmo * ratio));
        }

        public virtual void FillAmmoToFull()
        {
            // This adds MaxAmmo rounds and relies on the clamp to stop exactly at full.
            FillAmmo(MaxAmmo);
        }
    }
}
