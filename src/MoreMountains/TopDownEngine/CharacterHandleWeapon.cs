// The game's version of TopDownEngine's CharacterHandleWeapon: equips weapons (keeping each one's instance and ammo), fires from input, shows NoAmmo.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Keeps one live instance per weapon key, and switching deactivates the old instance instead
    /// of destroying it, so loaded ammo survives a swap. Input aims and fires CurrentWeapon each
    /// frame.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Abilities/Character Handle Weapon")]
    public class CharacterHandleWeapon : CharacterAbility
    {
        [Header("Weapon")]
        public Weapon InitialWeapon;
        public Transform WeaponAttachment;
        // 没子弹提示
        public GameObject NoAmmo;

        public Weapon CurrentWeapon { get; protected set; }

        // 每把武器（预制体+武器编号）一个实例，同一预制体的不同等级各自保留弹药
        protected Dictionary<(Weapon, string), Weapon> _instances = new Dictionary<(Weapon, string), Weapon>();

        protected override void Initialization()
        {
            base.Initialization();
            if (CurrentWeapon == null && InitialWeapon != null)
            {
                ChangeWeapon(InitialWeapon);
            }
        }

        /// <summary>
        /// 换武器：停掉并隐藏当前武器，复用或生成新武器的实例（已挂在角色身上的直接使用）
        /// </summary>
        public virtual void ChangeWeapon(Weapon newWeapon, string weaponID = "")
        {
            if (_character == null)
            {
                _character = GetComponent<Character>();
            }
            if (WeaponAttachment == null)
            {
                WeaponAttachment = transform;
            }
            if (CurrentWeapon != null)
            {
                // Re-equipping the instance already in hand returns here, before it is stopped or
                // reinitialized.
                if (newWeapon != null && GetInstance(newWeapon, weaponID) == CurrentWeapon)
                {
                    return;
                }
                CurrentWeapon.WeaponStop();
                // Hidden, not destroyed, so the instance keeps its state for a later swap back.
                CurrentWeapon.gameObject.SetActive(false);
            }
            if (newWeapon == null)
            {
                CurrentWeapon = null;
                return;
            }

            Weapon instance = GetInstance(newWeapon, weaponID);
            if (instance == null)
            {
                // A weapon already inside this character's hierarchy is used in place rather than
                // cloned, and it is still stored in the map.
                if (IsOnCharacter(newWeapon))
                {
                    instance = newWeapon;
                }
                else
                {
                    instance = Instantiate(newWeapon, WeaponAttachment.position, WeaponAttachment.rotation);
                    instance.name = newWeapon.name;
                    instance.transform.SetParent(WeaponAttachment);
                }
                _instances[(newWeapon, weaponID)] = instance;
            }
            instance.gameObject.SetActive(true);
            CurrentWeapon = instance;
            // Owner is set before Initialization, and UpdateArtifact runs after it so the artifact
            // bonuses apply to the freshly initialized weapon.
            instance.SetOwner(_character, this);
            instance.Initialization();
            instance.UpdateArtifact();
            instance.UpdateAmmoDisplay();
        }

        public virtual Weapon GetInstance(Weapon weapon, string weaponID = "")
        {
            if (weapon == null)
            {
                return null;
            }
            Weapon instance;
            // Unity's overloaded != treats a destroyed instance as null, so it is reported as
            // missing.
            if (_instances.TryGetValue((weapon, weaponID), out instance) && instance != null)
            {
                return instance;
            }
            return null;
        }

        protected virtual bool IsOnCharacter(Weapon weapon)
        {
            // Walks from the weapon up through its parents to the root, looking for this
            // character's own transform.
            for (Transform t = weapon.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void HandleInput()
        {
            if (CurrentWeapon == null)
            {
                return;
            }
            Vector2 movement = _inputManager.PrimaryMovement;
            WeaponAim aim = CurrentWeapon.GetComponent<WeaponAim>();
            // Aim follows the movement stick only while it is pushed, so releasing the stick keeps
            // the last aim.
            if (aim != null && movement != Vector2.zero)
            {
                aim.SetCurrentAim(new Vector3(movement.x, movement.y, 0f));
            }
            InputManager.ButtonStates shoot = _inputManager.ShootButton.State;
            // Holding the button calls ShootStart every frame; only the release frame calls
            // ShootStop.
            if (shoot == InputManager.ButtonStates.ButtonDown || shoot == InputManager.ButtonStates.ButtonPressed)
            {
                ShootStart();
            }
            else if (shoot == InputManager.ButtonStates.ButtonUp)
            {
                ShootStop();
            }
        }

        public virtual void ShootStart()
        {
            if (CurrentWeapon == null || !AbilityAuthorized)
            {
                return;
            }
            CurrentWeapon.WeaponInputStart();
        }

        public virtual void ShootStop()
        {
            if (CurrentWeapon != null)
            {
                CurrentWeapon.WeaponInputStop();
            }
        }

        public virtual void ShowNoAmmo()
        {
            // Only shows the prompt; nothing in this class hides it again.
            if (NoAmmo != null && !NoAmmo.activeSelf)
            {
                NoAmmo.SetActive(true);
            }
        }

        public override void ResetAbility()
        {
            // Called by Character.Respawn, so a respawned hero does not keep firing.
            ShootStop();
        }
    }
}
