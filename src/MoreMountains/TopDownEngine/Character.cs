// The game's version of TopDownEngine's Character: runs its abilities, holds its data, respawns, turns elite and saves.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Gathers its sibling components and drives every enabled, initialized CharacterAbility in
    /// Update. All EarlyProcessAbility calls run before any ProcessAbility call, and neither runs
    /// unless ConditionState is Normal.
    /// </summary>
    [SelectionBase]
    [AddComponentMenu("TopDown Engine/Character/Core/Character")]
    public class Character : MonoBehaviour
    {
        public enum CharacterTypes { Player, AI }
        public enum CharacterConditions { Normal, Paused, Dead }

        [Header("Character")]
        public CharacterTypes CharacterType = CharacterTypes.AI;
        public BaseData Data;

        [Header("Camera")]
        public GameObject CameraTarget;

        /// <summary>
        /// Gates Update: Disable sets Paused, Health.Kill sets Dead and Respawn restores Normal.
        /// Initialization sets Normal only on its first call.
        /// </summary>
        public CharacterConditions ConditionState { get; set; }
        /// <summary>
        /// Set only by InitializationToElite; Health.Kill reads it to choose the elite enemy
        /// reward.
        /// </summary>
        public bool IsElite { get; protected set; }

        public Health CharacterHealth { get; protected set; }
        public CharacterArtifact CharacterArtifact { get; protected set; }
        public CharacterHandleWeapon CharacterHandleWeapon { get; protected set; }
        public CharacterInventory CharacterInventory { get; protected set; }

        protected CharacterAbility[] _abilities;
        /// <summary>
        /// Initialization runs in both Awake and Start, so this flag keeps the second call from
        /// overwriting a ConditionState that changed in between.
        /// </summary>
        protected bool _initialized;

        protected virtual void Awake()
        {
            Initialization();
        }

        /// <summary>
        /// 获取各组件（Awake 和 Start 各取一次），CameraTarget 缺省时用自身
        /// </summary>
        public virtual void Initialization()
        {
            CharacterHealth = GetComponent<Health>();
            CharacterArtifact = GetComponent<CharacterArtifact>();
            CharacterHandleWeapon = GetComponent<CharacterHandleWeapon>();
            CharacterInventory = GetComponent<CharacterInventory>();
            // Re-read on every Initialization call, so abilities added between Awake and Start are
            // picked up. Null entries are skipped by Update and Respawn.
            _abilities = GetComponents<CharacterAbility>();
            if (CameraTarget == null)
            {
                CameraTarget = gameObject;
            }
            if (!_initialized)
            {
                ConditionState = CharacterConditions.Normal;
            }
            _initialized = true;
        }

        /// <summary>
        /// 游戏关卡内的玩家读取存档中的生命和护甲（-1 表示没有存档）
        /// </summary>
        protected virtual void Start()
        {
            Initialization();
            // Saved values load only for the player in a scene with a LevelManager; in other
            // scenes Health keeps its inspector values.
            if (CharacterType == CharacterTypes.Player && CharacterHealth != null && FindObjectOfType<LevelManager>() != null)
            {
                CharacterHealth.LoadSavedValues();
                if (CharacterArtifact != null && ES3.KeyExists(Datas.ExtraMagazine))
                {
                    // 庄园弹夹强化（每级 0.1）每层都加在弹夹加成上
                    CharacterArtifact.MagazineSize += ES3.Load<float>(Datas.ExtraMagazine);
                    // A weapon equipped before this point read the old MagazineSize, so
                    // UpdateArtifact makes it take the added bonus.
                    if (CharacterHandleWeapon != null && CharacterHandleWeapon.CurrentWeapon != null)
                    {
                        CharacterHandleWeapon.CurrentWeapon.UpdateArtifact();
                    }
                }
            }
        }

        protected virtual void Update()
        {
            if (ConditionState != CharacterConditions.Normal)
            {
                return;
            }
            foreach (CharacterAbility ability in _abilities)
            {
                if (ability != null && ability.enabled && ability.AbilityInitialized)
                {
                    ability.EarlyProcessAbility();
                }
            }
            foreach (CharacterAbility ability in _abilities)
            {
                if (ability != null && ability.enabled && ability.AbilityInitialized)
                {
                    ability.ProcessAbility();
                }
            }
        }

        /// <summary>
        /// 关卡结束时停止角色：武器停火，不再处理能力
        /// </summary>
        public virtual void Disable()
        {
            if (CharacterHandleWeapon != null && CharacterHandleWeapon.CurrentWeapon != null)
            {
                CharacterHandleWeapon.CurrentWeapon.WeaponStop();
            }
            ConditionState = CharacterConditions.Paused;
            // Turning the component off stops Update entirely; only Respawn turns it back on.
            enabled = false;
        }

        /// <summary>
        /// 原地复活：满血、恢复可受伤、能力重置
        /// </summary>
        public virtual void Respawn()
        {
            // Reactivates the object first, since a deactivated character runs neither Update nor
            // its abilities. CharacterHandleWeapon's ResetAbility then stops any firing.
            gameObject.SetActive(true);
            enabled = true;
            ConditionState = CharacterConditions.Normal;
            if (CharacterHealth != null)
            {
                CharacterHealth.Revive();
            }
            foreach (CharacterAbility ability in _abilities)
            {
                if (ability != null)
                {
                    ability.ResetAbility();
                }
            }
        }

        /// <summary>
        /// 精英怪：生命按倍率提升并回满
        /// </summary>
        public virtual void InitializationToElite()
        {
            // Calling Initialization first makes sure CharacterHealth is fetched, whatever the
            // call order relative to Awake.
            Initialization();
            IsElite = true;
            if (CharacterHealth != null)
            {
                // The maximum is scaled and rounded, then health is refilled. With a ratio of 1.5,
                // a maximum of 10 becomes 15 and current health becomes 15.
                CharacterHealth.MaximumHealth = Mathf.RoundToInt(CharacterHealth.MaximumHealth * GameConstants.HpRatio_EliteEnemy);
                CharacterHealth.ResetHealthToMaxHealth();
            }
        }

        /// <summary>
        /// 存档：生命、护甲、持有的神器和当前武器栏位（武器本身由武器栏 Inventory 在同一个 Save 事件里存）
        /// </summary>
        public virtual void Save()
        {
            if (CharacterHealth != null)
            {
                // Health.LoadSavedValues reads these keys back, treating a stored -1 as no value.
                ES3.Save<int>(Datas.CurrentHealth, CharacterHealth.CurrentHealth);
                ES3.Save<int>(Datas.MaximumHealth, CharacterHealth.MaximumHealth);
                ES3.Save<int>(Datas.CurrentArmor, CharacterHealth.CurrentArmor);
                ES3.Save<int>(Datas.MaximumArmor, CharacterHealth.MaximumArmor);
            }
            if (CharacterInventory != null)
            {
                // CharacterInventory.Initialization restores this slot for the player in a level.
                ES3.Save<int>(Datas.WeaponIndex, CharacterInventory.CurrentWeaponSlot);
            }
            int[] artifactList = new int[ArtifactManager.Instance.Content.Count];
            for (int i = 0; i < artifactList.Length; i++)
            {
                // Each artifact ItemID must be a decimal integer string. Otherwise int.Parse
                // throws FormatException, and the ArtifactList key is not written.
                artifactList[i] = int.Parse(ArtifactManager.Instance.Content[i].ItemID);
            }
            ES3.Save<int[]>(Datas.ArtifactList, artifactList);
        }
    }
}
