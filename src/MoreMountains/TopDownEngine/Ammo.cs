using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// This class defines what happens when the character collects an ammo pickup
    /// </summary>
    [AddComponentMenu("TopDown Engine/Items/Ammo")]
    public class Ammo : PickableItem
    {
        public bool FullAmmo;

        protected CharacterHandleWeapon characterHandleWeapon;

        /// <summary>
        /// At start, we grab the target's CharacterHandleWeapon component
        /// </summary>
        protected override void Start()
        {
            base.Start();
            characterHandleWeapon = _target.GetComponent<CharacterHandleWeapon>();
        }

        /// <summary>
        /// On Update we only run the base update if a weapon handler was found
        /// </summary>
        protected override void Update()
        {
            // Until a weapon handler is found, the base update never runs, so the pickup can
            // neither be absorbed nor picked.
            if (characterHandleWeapon)
            {
                base.Update();
            }
        }

        /// <summary>
        /// Returns true if the specified character is pickable, false otherwise
        /// </summary>
        /// <returns><c>true</c> if pickable; otherwise, <c>false</c>.</returns>
        protected override bool CheckIfPickable()
        {
            // Pick refills the current weapon, so it needs one with WeaponAmmo.
            if (characterHandleWeapon == null || characterHandleWeapon.CurrentWeapon == null || characterHandleWeapon.CurrentWeapon.WeaponAmmo == null)
            {
                return false;
            }
            if ((_itemPicker != null) && (!_itemPicker.Pickable()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// What happens when the player picks the actual collectible (refills the current weapon's ammo)
        /// </summary>
        /// <param name="picker">Picker.</param>
        protected override void Pick(GameObject picker)
        {
            // FullAmmo chooses the larger refill of the current weapon, 0.5 against 0.12.
            if (FullAmmo)
            {
                characterHandleWeapon.CurrentWeapon.WeaponAmmo.FillAmmo(0.5f);
            }
            else
            {
                characterHandleWeapon.CurrentWeapon.WeaponAmmo.FillAmmo(0.12f);
            }
            // Hides the no-ammo indicator after refilling. The activeSelf check avoids calling
            // SetActive when it is already hidden.
            if (characterHandleWeapon.NoAmmo.activeSelf)
            {
                characterHandleWeapon.NoAmmo.SetActive(false);
            }
        }
    }
}
