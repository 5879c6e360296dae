// The game's version of TopDownEngine's Weapon: a state machine for shoot, delay, stop and reload, with stats raised by relics.
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [SelectionBase]
    public class Weapon : MonoBehaviour
    {
        public enum TriggerModes { SemiAuto, Auto }
        public enum WeaponTypes { Other, Rifle, ShotGun, MachineGun }
        /// <summary>
        /// The flow is: Idle to Start, then Use, then DelayBetweenUses. From there an Auto weapon
        /// with the trigger held goes back to ShootRequest; otherwise it goes to Stop and on to
        /// Idle or ReloadStart. The reload path runs ReloadNeeded or ReloadStart, then Reload, then
        /// ReloadStop, then Idle. ContinuousAttacking leaves for Stop once the trigger is released.
        /// </summary>
        public enum WeaponStates
        {
            WeaponIdle, WeaponStart, WeaponUse, WeaponDelayBetweenUses, WeaponStop,
            WeaponReloadNeeded, WeaponReloadStart, WeaponReload, WeaponReloadStop, WeaponContinuousAttacking
        }

        [Header("Use")]
        public TriggerModes TriggerMode = TriggerModes.Auto;
        public WeaponTypes WeaponType = WeaponTypes.Other;
        public float TimeBetweenUses = 0.25f;

        [Header("Magazine")]
        public int MagazineSize = 12;
        public float ReloadTime = 1.5f;
        /// <summary>
        /// These are the rounds in the magazine. Initialization sets them to MagazineSize, and
        /// ApplyWeaponData refills them after resizing.
        /// </summary>
        public int CurrentAmmoLoaded;

        [Header("Damage")]
        public int DamageCaused = 10;
        public int CriticalRate = 0;
        public float ExtraKnockbackForce = 0f;

        [Header("Flip")]
        public bool FlipWeaponOnCharacterFlip = true;

        [Header("Feedbacks")]
        public MMFeedbacks WeaponUsedMMFeedback;
        public MMFeedbacks WeaponStopMMFeedback;

        public Character Owner { get; protected set; }
        public CharacterHandleWeapon CharacterHandleWeapon { get; set; }
        public WeaponAmmo WeaponAmmo { get; protected set; }
        /// <summary>
        /// WeaponState stays null until Initialization creates it, and ProcessWeaponState skips the
        /// frame while it is null.
        /// </summary>
        public MMStateMachine<WeaponStates> WeaponState;
        public bool Flipped { get; set; }

        protected WeaponAim _aimableWeapon;
        /// <summary>
        /// Initialization runs its body only once. The public entry points call it first, so they
        /// also work when reached before Start.
        /// </summary>
        protected bool _initialized;
        /// <summary>
        /// WeaponInputStart sets this flag. It is cleared by WeaponInputStop, CaseWeaponStop,
        /// WeaponStop and the no-ammo path. Auto mode reads it to keep firing.
        /// </summary>
        protected bool _triggerHeld;
        protected float _delayBetweenUsesCounter;
        protected float _reloadingCounter;
        /// <summary>
        /// The last data asset applied. Passing the same instance again is ignored, so repeated
        /// equips don't refill the ammo.
        /// </summary>
        protected InventoryWeapon _appliedData;

        /// <summary>
        /// Base values are captured from the inspector fields in Initialization and replaced by
        /// positive data fields. UpdateArtifact recomputes the live stat fields from them, so
        /// runtime edits to those fields are overwritten.
        /// </summary>
        protected int _baseDamage;
        protected int _baseCriticalRate;
        protected float _baseKnockbackForce;
        protected float _baseTimeBetweenUses;
        protected float _baseReloadTime;
        protected int _baseMagazineSize;

        public virtual void Initialization()
        {
            if (_initialized)
            {
                return;
            }
            WeaponState = new MMStateMachine<WeaponStates>(gameObject, true);
            WeaponState.ChangeState(WeaponStates.WeaponIdle);
            WeaponAmmo = GetComponent<WeaponAmmo>();
            if (WeaponAmmo != null)
            {
                WeaponAmmo.Initialization();
            }
            _aimableWeapon = GetComponent<WeaponAim>();
            _baseDamage = DamageCaused;
            _baseCriticalRate = CriticalRate;
            _baseKnockbackForce = ExtraKnockbackForce;
            _baseTimeBetweenUses = TimeBetweenUses;
            _baseReloadTime = ReloadTime;
            _baseMagazineSize = MagazineSize;
            CurrentAmmoLoaded = MagazineSize;
            _initialized = true;
        }

        protected virtual void Start()
        {
            Initialization();
        }

        public virtual void SetOwner(Character newOwner, CharacterHandleWeapon handleWeapon)
        {
            Owner = newOwner;
            CharacterHandleWeapon = handleWeapon;
        }

        /// <summary>
        /// 用武器数据设定基础属性（每份数据只应用一次），弹夹和备弹装满
        /// </summary>
        public virtual void ApplyWeaponData(InventoryWeapon data)
        {
            // Initialization runs first so the inspector values are stored as bases before the
            // data overrides them.
            Initialization();
            if (data == null || data == _appliedData)
            {
                return;
            }
            _appliedData = data;
            // Only positive fields override, so a zero left in the data keeps the inspector value.
            // FireRate is stored as the time between uses in seconds.
            if (data.Damage > 0) { _baseDamage = data.Damage; }
            if (data.FireRate > 0) { _baseTimeBetweenUses = data.FireRate; }
            if (data.ReloadTime > 0) { _baseReloadTime = data.ReloadTime; }
            if (data.Ammo > 0) { _baseMagazineSize = data.Ammo; }
            if (data.CriticalRate > 0) { _baseCriticalRate = data.CriticalRate; }
            if (data.KnockBackForce > 0) { _baseKnockbackForce = data.KnockBackForce; }
            // A positive MaxAmmo sets the reserve cap and fills the reserve to it.
            if (WeaponAmmo != null && data.MaxAmmo > 0)
            {
                WeaponAmmo.MaxAmmo = data.MaxAmmo;
                WeaponAmmo.CurrentAmmoAvailable = data.MaxAmmo;
            }
            // UpdateArtifact may shrink CurrentAmmoLoaded to the boosted size. The next line then
            // fills the magazine to that size.
            UpdateArtifact();
            CurrentAmmoLoaded = MagazineSize;
            UpdateAmmoDisplay();
        }

        /// <summary>
        /// 按持有者的遗物加成重算属性：伤害、攻速、换弹、弹夹为比例加成，暴击、击退为数值加成
        /// </summary>
        public virtual void UpdateArtifact()
        {
            Initialization();
            // Every bonus defaults to 0, so with no owner or no CharacterArtifact the stats come
            // out equal to the bases.
            float damage = 0f, attackSpeed = 0f, reload = 0f, magazine = 0f, critical = 0f, knockback = 0f;
            CharacterArtifact artifact = Owner != null ? Owner.CharacterArtifact : null;
            if (artifact != null)
            {
                damage = artifact.Damage;
                attackSpeed = artifact.AttackSpeed;
                reload = artifact.ReloadTime;
                magazine = artifact.MagazineSize;
                critical = artifact.CriticalRate;
                knockback = artifact.KnockbackForce;
                // Rifle, ShotGun and MachineGun add their own bonuses on top of the general ones;
                // Other gets only the general bonuses.
                switch (WeaponType)
                {
                    case WeaponTypes.Rifle:
                        attackSpeed += artifact.RifleAttackSpeed;
                        reload += artifact.RifleReloadTime;
                        break;
                    case WeaponTypes.ShotGun:
                        attackSpeed += artifact.ShotGunAttackSpeed;
                        reload += artifact.ShotGunReloadTime;
                        break;
                    case WeaponTypes.MachineGun:
                        attackSpeed += artifact.MachineGunAttackSpeed;
                        reload += artifact.MachineGunReloadTime;
                        break;
                }
            }
            // Mathf.RoundToInt rounds halves to even. Example: base 10 with a damage bonus of 0.25
            // gives 12.5, which rounds to 12.
            DamageCaused = Mathf.RoundToInt(_baseDamage * (1f + damage));
            CriticalRate = _baseCriticalRate + Mathf.RoundToInt(critical);
            ExtraKnockbackForce = _baseKnockbackForce + knockback;
            // Attack speed divides the delay. Example: base 0.25 with a bonus of 0.5 gives 0.25 /
            // 1.5 ≈ 0.167 seconds. The 0.1 floor prevents division by zero or a negative value,
            // and caps slowdown at 10 times the base.
            TimeBetweenUses = _baseTimeBetweenUses / Mathf.Max(0.1f, 1f + attackSpeed);
            ReloadTime = _baseReloadTime / Mathf.Max(0.1f, 1f + reload);
            // Example: base 12 with a bonus of 0.25 gives 15. The magazine never drops below 1.
            MagazineSize = Mathf.Max(1, Mathf.RoundToInt(_baseMagazineSize * (1f + magazine)));
            // A shrinking magazine drops the extra rounds. A growing magazine is not topped up
            // here.
            CurrentAmmoLoaded = Mathf.Min(CurrentAmmoLoaded, MagazineSize);
            UpdateAmmoDisplay();
        }

        public virtual void WeaponInputStart()
        {
            Initialization();
            _triggerHeld = true;
            // A shot starts only from Idle. During a delay or a reload the press just marks the
            // trigger as held, and Auto mode reads that when the delay ends.
            if (WeaponState.CurrentState == WeaponStates.WeaponIdle)
            {
                ShootRequest();
            }
        }

        public virtual void WeaponInputStop()
        {
            _triggerHeld = false;
        }

        /// <summary>
        /// 有弹则开火；弹夹空时有备弹就换弹，否则显示没子弹
        /// </summary>
        protected virtual void ShootRequest()
        {
            // An empty magazine goes to ReloadNeeded, which chooses between reloading and showing
            // the no-ammo message.
            if (CurrentAmmoLoaded > 0)
            {
                WeaponState.ChangeState(WeaponStates.WeaponStart);
            }
            else
            {
                WeaponState.ChangeState(WeaponStates.WeaponReloadNeeded);
            }
        }

        protected virtual bool HasReserveAmmo
        {
            // Without a WeaponAmmo component the reserve counts as unlimited, and ReloadStop
            // refills the magazine directly.
            get { return WeaponAmmo == null || WeaponAmmo.EnoughAmmoToReload(); }
        }

        protected virtual void Update()
        {
            if (_aimableWeapon != null)
            {
                // The weapon counts as flipped when the absolute aim angle is greater than 90
                // degrees.
                Flipped = Mathf.Abs(_aimableWeapon.CurrentAngleAbsolute) > 90f;
            }
        }

        protected virtual void LateUpdate()
        {
            // Each LateUpdate runs a single state handler. Example: a press puts the weapon in
            // Start, one LateUpdate moves it to Use, and the shot fires on the next one.
            ProcessWeaponState();
        }

        protected virtual void ProcessWeaponState()
        {
            if (WeaponState == null)
            {
                return;
            }
            switch (WeaponState.CurrentState)
            {
                case WeaponStates.WeaponIdle: CaseWeaponIdle(); break;
                case WeaponStates.WeaponStart: CaseWeaponStart(); break;
                case WeaponStates.WeaponUse: CaseWeaponUse(); break;
                case WeaponStates.WeaponDelayBetweenUses: CaseWeaponDelayBetweenUses(); break;
                case WeaponStates.WeaponStop: CaseWeaponStop(); break;
                case WeaponStates.WeaponReloadNeeded: CaseWeaponReloadNeeded(); break;
                case WeaponStates.WeaponReloadStart: CaseWeaponReloadStart(); break;
                case WeaponStates.WeaponReload: CaseWeaponReload(); break;
                case WeaponStates.WeaponReloadStop: CaseWeaponReloadStop(); break;
                case WeaponStates.WeaponContinuousAttacking: CaseWeaponContinuousAttacking(); break;
            }
        }

        public virtual void CaseWeaponIdle()
        {
        }

        public virtual void CaseWeaponStart()
        {
            WeaponState.ChangeState(WeaponStates.WeaponUse);
        }

        public virtual void CaseWeaponUse()
        {
            WeaponUse();
            // The delay restarts from TimeBetweenUses after every shot. Any time the countdown
            // overshoots is discarded, so the real interval rounds up to whole frames.
            _delayBetweenUsesCounter = TimeBetweenUses;
            WeaponState.ChangeState(WeaponStates.WeaponDelayBetweenUses);
        }

        /// <summary>
        /// 一次使用：扣弹并播放反馈
        /// </summary>
        protected virtual void WeaponUse()
        {
            CurrentAmmoLoaded = Mathf.Max(0, CurrentAmmoLoaded - 1);
            WeaponUsedMMFeedback?.PlayFeedbacks();
            UpdateAmmoDisplay();
        }

        public virtual void CaseWeaponDelayBetweenUses()
        {
            _delayBetweenUsesCounter -= Time.deltaTime;
            if (_delayBetweenUsesCounter > 0f)
            {
                return;
            }
            // With Auto and the trigger held, the weapon fires again without passing through Idle;
            // an empty magazine at that point leads to ReloadNeeded. SemiAuto always stops, so the
            // next shot needs a new press from Idle.
            if (TriggerMode == TriggerModes.Auto && _triggerHeld)
            {
                ShootRequest();
            }
            else
            {
                WeaponState.ChangeState(WeaponStates.WeaponStop);
            }
        }

        public virtual void CaseWeaponContinuousAttacking()
        {
            if (!_triggerHeld)
            {
                WeaponState.ChangeState(WeaponStates.WeaponStop);
            }
        }

        /// <summary>
        /// 停火回到待机；弹夹打空且可自动换弹时改为换弹
        /// </summary>
        public virtual void CaseWeaponStop()
        {
            Initialization();
            // The trigger is cleared so that Auto fire doesn't resume after an automatic reload
            // until a new press.
            _triggerHeld = false;
            // Example: an empty magazine with reserve left goes to ReloadStart. An empty magazine
            // with no reserve goes to Idle, and the next press then reaches ReloadNeeded and the
            // no-ammo message.
            if (CurrentAmmoLoaded <= 0 && HasReserveAmmo)
            {
                WeaponState.ChangeState(WeaponStates.WeaponReloadStart);
            }
            else
            {
                WeaponState.ChangeState(WeaponStates.WeaponIdle);
            }
        }

        /// <summary>
        /// 立即停止（切换武器、死亡时）
        /// </summary>
        public virtual void WeaponStop()
        {
            // This skips the Stop state, so no automatic reload happens. It can cut a reload
            // short, leaving the magazine unfilled.
            Initialization();
            _triggerHeld = false;
            WeaponStopMMFeedback?.PlayFeedbacks();
            WeaponState.ChangeState(WeaponStates.WeaponIdle);
        }

        public virtual void CaseWeaponReloadNeeded()
        {
            if (HasReserveAmmo)
            {
                WeaponState.ChangeState(WeaponStates.WeaponReloadStart);
            }
            else
            {
                if (CharacterHandleWeapon != null)
                {
                    CharacterHandleWeapon.ShowNoAmmo();
                }
                _triggerHeld = false;
                WeaponState.ChangeState(WeaponStates.WeaponIdle);
            }
        }

        public virtual void CaseWeaponReloadStart()
        {
            // The reload time is read once here, so changes to ReloadTime during a reload don't
            // affect it.
            _reloadingCounter = ReloadTime;
            WeaponState.ChangeState(WeaponStates.WeaponReload);
        }

        public virtual void CaseWeaponReload()
        {
            _reloadingCounter -= Time.deltaTime;
            if (_reloadingCounter <= 0f)
            {
                WeaponState.ChangeState(WeaponStates.WeaponReloadStop);
            }
        }

        public virtual void CaseWeaponReloadStop()
        {
            if (WeaponAmmo != null)
            {
                // With WeaponAmmo, the refill is limited by the reserve and that component updates
                // the display. Without it, the magazine is filled completely.
                WeaponAmmo.FillWeaponWithAmmo();
            }
            else
            {
                CurrentAmmoLoaded = MagazineSize;
                UpdateAmmoDisplay();
            }
            WeaponState.ChangeState(WeaponStates.WeaponIdle);
        }

        /// <summary>
        /// 玩家当前武器刷新界面弹药：弹夹、弹夹容量、弹夹+备弹
        /// </summary>
        public virtual void UpdateAmmoDisplay()
        {
            // Only the player's current weapon pushes ammo counts to the UI; enemy weapons and any
            // other weapon return early.
            if (Owner == null || Owner.CharacterType != Character.CharacterTypes.Player
                || CharacterHandleWeapon == null || CharacterHandleWeapon.CurrentWeapon != this)
            {
                return;
            }
            int reserve = WeaponAmmo != null ? WeaponAmmo.CurrentAmmoAvailable : 0;
            // The payload is loaded, capacity, and loaded plus reserve. Example: 5 loaded,
            // capacity 12 and 40 in reserve sends {5, 12, 45}.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateFirstWeaponAmmo, new object[] { CurrentAmmoLoaded, MagazineSize, CurrentAmmoLoaded + reserve });
        }
    }
}
