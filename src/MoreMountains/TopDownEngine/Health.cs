// The game's version of TopDownEngine's Health: armor absorbs hits first, HUD and boss bar updates, death events and drops.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Keeps health and armor, and turns damage into armor loss first, then health loss. On death
    /// it either raises PlayerDeath or spawns an enemy reward, raises EnemyDeath and destroys the
    /// object. The player's HUD bar or the boss bar is refreshed after each change.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Core/Health")]
    public class Health : MonoBehaviour
    {
        [Header("Health")]
        public int InitialHealth = 10;
        public int MaximumHealth = 10;
        public int CurrentHealth;

        [Header("Armor")]
        public int InitialArmor = 0;
        public int MaximumArmor = 10;
        public int CurrentArmor;

        [Header("Damage")]
        public bool Invulnerable = false;

        public GameObject LastInstigator { get; protected set; }
        public bool Dead { get { return _dead; } }

        protected Character _character;
        protected bool _dead;
        /// <summary>
        /// The Time.time until which CanTakeDamageThisFrame rejects hits.
        /// </summary>
        protected float _invincibleUntil;
        protected bool _bossBarShown;

        protected virtual void Awake()
        {
            _character = GetComponent<Character>();
            // A positive InitialHealth is capped at the maximum, so 15 over 10 gives 10; zero or
            // less starts full.
            CurrentHealth = InitialHealth > 0 ? Mathf.Min(InitialHealth, MaximumHealth) : MaximumHealth;
            CurrentArmor = InitialArmor;
        }

        protected virtual void Start()
        {
            UpdateHealthBar();
        }

        protected bool IsPlayer
        {
            get { return _character != null && _character.CharacterType == Character.CharacterTypes.Player; }
        }

        protected bool IsBoss
        {
            get
            {
                if (_character == null)
                {
                    return false;
                }
                // Searches the scene on every access; the Character counts as the boss when it is
                // LevelManager.Boss.
                LevelManager levelManager = FindObjectOfType<LevelManager>();
                return levelManager != null && levelManager.Boss == _character;
            }
        }

        /// <summary>
        /// 读取存档中的生命和护甲，-1 表示新游戏（初始值加庄园强化）
        /// </summary>
        public virtual void LoadSavedValues()
        {
            // A saved maximum replaces the inspector value, and the upgrade bonus is added only
            // when no maximum is saved, because Character.Save stores the maximum that already
            // includes it. For example, 10 of 10 with ExtraHealth 3 gives 13 of 13.
            if (ES3.KeyExists(Datas.MaximumHealth) && ES3.Load<int>(Datas.MaximumHealth) != -1)
            {
                MaximumHealth = ES3.Load<int>(Datas.MaximumHealth);
            }
            else if (ES3.KeyExists(Datas.ExtraHealth))
            {
                // 新游戏：加上庄园的属性强化
                MaximumHealth += ES3.Load<int>(Datas.ExtraHealth);
                CurrentHealth += ES3.Load<int>(Datas.ExtraHealth);
            }
            if (ES3.KeyExists(Datas.CurrentHealth) && ES3.Load<int>(Datas.CurrentHealth) != -1)
            {
                // Saved current health is capped by the maximum just loaded.
                CurrentHealth = Mathf.Min(ES3.Load<int>(Datas.CurrentHealth), MaximumHealth);
            }
            if (ES3.KeyExists(Datas.MaximumArmor) && ES3.Load<int>(Datas.MaximumArmor) != -1)
            {
                MaximumArmor = ES3.Load<int>(Datas.MaximumArmor);
            }
            else if (ES3.KeyExists(Datas.ExtraArmor))
            {
                MaximumArmor += ES3.Load<int>(Datas.ExtraArmor);
                CurrentArmor += ES3.Load<int>(Datas.ExtraArmor);
            }
            if (ES3.KeyExists(Datas.CurrentArmor) && ES3.Load<int>(Datas.CurrentArmor) != -1)
            {
                CurrentArmor = Mathf.Min(ES3.Load<int>(Datas.CurrentArmor), MaximumArmor);
            }
            UpdateHealthBar();
        }

        public virtual bool CanTakeDamageThisFrame()
        {
            // All four must hold: not flagged invulnerable, not dead, component enabled, and past
            // the invincibility window.
            return !Invulnerable && !_dead && enabled && Time.time >= _invincibleUntil;
        }

        /// <summary>
        /// 护甲先抵扣伤害，剩余扣生命；归零则死亡
        /// </summary>
        public virtual void Damage(int damage, GameObject instigator, float flickerDuration, float invincibilityDuration)
        {
            if (damage <= 0 || !CanTakeDamageThisFrame())
            {
                // Zero or negative damage is ignored, so Damage cannot be used to heal.
                return;
            }
            LastInstigator = instigator;

            // Armor absorbs first, so armor 3 and damage 5 leave armor 0 and take 2 health.
            int absorbed = Mathf.Min(CurrentArmor, damage);
            CurrentArmor -= absorbed;
            // Health floors at 0, and CurrentHealth <= 0 then triggers Kill below.
            CurrentHealth = Mathf.Max(0, CurrentHealth - (damage - absorbed));

            if (invincibilityDuration > 0f)
            {
                // A zero duration leaves any earlier window in place rather than clearing it.
                _invincibleUntil = Time.time + invincibilityDuration;
            }

            // The hurt effect and OnHitTrigger fire for the player even on the killing hit.
            if (IsPlayer)
            {
                Singleton<UINotify>.Get().SendNotification(UIEvent.PlayHurtFx, new object[0]);
                if (_character.CharacterArtifact != null)
                {
                    _character.CharacterArtifact.OnHitTrigger?.Invoke();
                }
            }
            UpdateHealthBar();

            if (CurrentHealth <= 0)
            {
                Kill();
            }
        }

        /// <summary>
        /// 死亡：玩家发 PlayerDeath（带击杀者），敌人发 EnemyDeath 并掉落奖励
        /// </summary>
        public virtual void Kill()
        {
            // This guard makes death effects, rewards and events happen only once.
            if (_dead)
            {
                return;
            }
            _dead = true;
            CurrentHealth = 0;

            if (IsPlayer)
            {
                // The player returns before Destroy, so the object stays for Character.Respawn,
                // and its weapon is stopped so it does not keep shooting.
                _character.ConditionState = Character.CharacterConditions.Dead;
                if (_character.CharacterHandleWeapon != null && _character.CharacterHandleWeapon.CurrentWeapon != null)
                {
                    _character.CharacterHandleWeapon.CurrentWeapon.WeaponStop();
                }
                // The killer is null when no instigator was recorded or when it resolves to no
                // Character.
                Character killer = LastInstigator != null ? FindOwnerCharacter(LastInstigator) : null;
                TopDownEngineEvent.Trigger(TopDownEngineEventTypes.PlayerDeath, killer);
                return;
            }

            if (_character != null)
            {
                _character.ConditionState = Character.CharacterConditions.Dead;
                bool isBoss = IsBoss;
                LevelManager levelManager = FindObjectOfType<LevelManager>();
                if (levelManager != null)
                {
                    if (isBoss)
                    {
                        levelManager.SpawnBossRoomReward(transform.position);
                    }
                    else
                    {
                        // 精英怪：InitializationToElite 或刷怪时放大到精英体型
                        levelManager.SpawnEnemyReward(_character.IsElite || transform.localScale.x >= GameConstants.EliteEnemy_BodyType, transform.position);
                    }
                }
                else
                {
                    // Without a LevelManager, a GuideManager spawns the reward if one is present.
                    GuideManager guideManager = FindObjectOfType<GuideManager>();
                    if (guideManager != null)
                    {
                        guideManager.SpawnEnemyReward(transform.position);
                    }
                }
                MMGameEvent.Trigger("EnemyDeath");
            }

            // Every non-player object is destroyed, including one without a Character, which
            // raises no event.
            Destroy(gameObject);
        }

        protected static Character FindOwnerCharacter(GameObject instigator)
        {
            // The instigator is either a Character or an object carrying DamageOnTouch, whose
            // owner is then used.
            Character character = instigator.GetComponent<Character>();
            if (character != null)
            {
                return character;
            }
            DamageOnTouch damageOnTouch = instigator.GetComponent<DamageOnTouch>();
            return damageOnTouch != null ? damageOnTouch.OwnerCharacter : null;
        }

        public virtual void Revive()
        {
            // Armor and the invincibility window are left as they are.
            _dead = false;
            Invulnerable = false;
            LastInstigator = null;
            CurrentHealth = MaximumHealth;
            UpdateHealthBar();
        }

        public virtual void GetHealth(int health, GameObject instigator)
        {
            if (_dead)
            {
                return;
            }
            // Healing stops at the maximum, and dead characters get nothing.
            CurrentHealth = Mathf.Min(CurrentHealth + health, MaximumHealth);
            UpdateHealthBar();
        }

        public virtual void GetArmor(int armor, GameObject instigator)
        {
            if (_dead)
            {
                return;
            }
            CurrentArmor = Mathf.Min(CurrentArmor + armor, MaximumArmor);
            UpdateHealthBar();
        }

        /// <summary>
        /// 只提升上限，不回血
        /// </summary>
        public virtual void AddMaximumHealth(int health)
        {
            // Only the cap grows: 6 of 10 plus 5 gives 6 of 15.
            MaximumHealth += health;
            CurrentHealth = Mathf.Min(CurrentHealth, MaximumHealth);
            UpdateHealthBar();
        }

        public virtual void ResetHealthToMaxHealth()
        {
            CurrentHealth = MaximumHealth;
            UpdateHealthBar();
        }

        public virtual void DamageDisabled()
        {
            // Cleared again by DamageEnabled or Revive.
            Invulnerable = true;
        }

        public virtual void DamageEnabled()
        {
            Invulnerable = false;
        }

        /// <summary>
        /// 玩家刷新血条，Boss 刷新 Boss 血条（首次显示时初始化）
        /// </summary>
        public virtual void UpdateHealthBar()
        {
            if (IsPlayer)
            {
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePlayerHp, new object[] { CurrentHealth, MaximumHealth, CurrentArmor });
            }
            else if (IsBoss)
            {
                // InitBossHp is sent once, with the name and the maximum at that moment; later
                // calls send only current health.
                if (!_bossBarShown)
                {
                    _bossBarShown = true;
                    // Falls back to the GameObject name when the Character has no Data.
                    string bossName = _character.Data != null ? _character.Data.Name : name;
                    Singleton<UINotify>.Get().SendNotification(UIEvent.InitBossHp, new object[] { bossName, MaximumHealth });
                }
                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateBossHp, new object[] { CurrentHealth });
            }
        }
    }
}
