/*
 * A relic holding stat bonuses, one-off grants and effect switches, which CaseArtifactUse applies
 * to its owner. Numeric bonuses are added to running totals on CharacterArtifact, several enabled
 * switches are copied there, walk speed is rescaled and the current weapon is refreshed. Shield,
 * health, ammo and coin grants run only while ArtifactManager.NeedUpdateProperty is true. The
 * coin-drop bonus is added on every use, and the capsule shield fields hold settings and runtime
 * state for subclasses.
 */
using DG.Tweening;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Numeric fields default to zero, and a zero bonus adds nothing to its total, so only the
    /// fields set in the inspector change the owner.
    /// </summary>
    public class PassiveArtifact : Artifact
    {
        [Header("攻击力加成")]
        public float Damage;

        [Header("攻击速度加成")]
        public float AttackSpeed;

        [Header("换弹速度加成")]
        public float ReloadTime;

        [Header("移动速度加成")]
        public float MovementSpeed;

        [Header("子弹速度加成")]
        public float BulletSpeed;

        [Header("步枪攻击速度加成")]
        public float RifleAttackSpeed;

        [Header("步枪换弹速度加成")]
        public float RifleReloadTime;

        [Header("霰弹枪攻击速度加成")]
        public float ShotGunAttackSpeed;

        [Header("霰弹枪攻击速度加成")]
        public float ShotGunReloadTime;

        [Header("机枪攻击速度加成")]
        public float MachineGunAttackSpeed;

        [Header("机枪攻击速度加成")]
        public float MachineGunReloadTime;

        [Header("暴击加成")]
        public float CriticalRate;
        [Header("弹夹加成")]
        public float MagazineSize;

        [Header("散射加成")]
        public float Spread;

        [Header("击退加成")]
        public float KnockbackForce;

        /// <summary>
        /// Shield, HPMax and HP are floats but are cast to int when granted, so 2.9 grants 2.
        /// </summary>
        [Header("护盾")]
        public float Shield;

        [Header("血量上限")]
        public float HPMax;
        [Header("血量")]
        public float HP;

        /// <summary>
        /// When set, health is reset to maximum after the max-health and flat HP grants have run.
        /// </summary>
        [Header("恢复最大生命值")]
        public bool AddHPToMax;

        [Header("弹药")]
        public int Ammo;
        /// <summary>
        /// Runs after the flat Ammo refill when both are set.
        /// </summary>
        [Header("恢复最大弹药")]
        public bool AddAmmoToMax;

        [Header("金币")]
        public float Coin;

        /// <summary>
        /// Must be assigned when Coin is nonzero, because the coin grant reads its
        /// TargetInventoryName and passes it as the picked item.
        /// </summary>
        public InventoryItem Data_Coin;

        [Header("金币掉落加成")]
        public float CoinDrop;


        /// <summary>
        /// Not read by CaseArtifactUse; TriggerArtifact checks it on each hit and spawns a reward
        /// of 5 or 10 coins.
        /// </summary>
        [Header("受伤掉落金币5|10")]
        public bool OnHitCoinDrop;


        [Header("商店折扣")]
        public float ShopDiscount;

        [Header("商店首件商品折扣")]
        public bool FirstItemDiscount;

        /// <summary>
        /// Switches like this one are copied to CharacterArtifact only when true, so using a relic
        /// never turns off a switch an earlier relic turned on.
        /// </summary>
        [Header("老兵绷带")]
        public bool Bandage;
        [Header("无视地形伤害_毒")]
        public bool IgnoreEnviormentDamage_Poison;
        [Header("无视地形伤害_减速")]
        public bool IgnoreEnviormentDamage_Mud;
        [Header("双倍弹夹")]
        public bool DoubleClip;
        [Header("散射")]
        public bool RandomSpread;

        [Header("穿透")]
        public bool Through;

        [Header("子弹爆炸")]
        public bool BulletExplosion;

        [Header("魅惑")]
        public bool Charm;

        [Header("弹射")]
        public bool Bounce;

        [Header("冻结")]
        public bool Freeze;

        [Header("大子弹")]
        public bool BigBullet;

        [Header("毒药")]
        public bool Poison;

        [Header("反向子弹")]
        public bool FlipBullet;

        [Header("四向子弹")]
        public bool FourDirectionsBullet;

        [Header("扳手子弹")]
        public bool WrenchBullet;
        [Header("拳击手套子弹")]
        public bool BoxingGloveBullet;


        [Header("光圈")]
        public bool Halo;

        [Header("机械护盾")]
        public bool MechanicalShield;

        [Header("胶囊盾")]
        public bool CapsuleShield;
        /// <summary>
        /// Shown in the inspector only when CapsuleShield is on; seconds of blocked damage, counted
        /// down with Time.deltaTime by TriggerArtifact.
        /// </summary>
        [Header("胶囊盾时间"), MMCondition("CapsuleShield", true)]
        public float CapsuleShieldTime = 5;
        /// <summary>
        /// Seconds before the capsule shield can start again, counted from when the shield ends.
        /// </summary>
        [MMCondition("CapsuleShield", true)]
        public float CapsuleShieldCdTime = 10;
        /// <summary>
        /// Runtime state, written only by TriggerArtifact: seconds of shield left.
        /// </summary>
        protected float CapsuleShieldTimer;
        /// <summary>
        /// Seconds of cooldown left; the shield cannot start while this is above zero.
        /// </summary>
        protected float CapsuleShieldCdTimer;
        /// <summary>
        /// True from the moment the shield starts until its timer runs out, blocking a second start
        /// meanwhile.
        /// </summary>
        protected bool CapsuleShieldIsTriggering;


        [Header("斩杀")]
        public bool Behead;
        [Header("底力")]
        public bool Unyielding;

        [Header("精英敌人")]
        public bool EliteEnemy;

        [Header("满血伤害+10%移速+5%")]
        public bool AbsoluteFocus;

        [Header("达摩克利丝之剑")]
        public bool TheSwordOfDamocles;

        [Header("球状闪电")]
        public bool BallLightning;

        [Header("环绕盾牌")]
        public bool SurroundShield;

        [Header("免费遗物奖励")]
        public bool FreeArtifactReward;


        [Header("身后扇形弹幕")]
        public bool BackwardSectorBullet;

        [Header("身前扇形弹幕")]
        public bool ForwardSectorBullet;



        /// <summary>
        /// Each call adds the bonuses again, so calling it twice for one relic doubles them.
        /// </summary>
        public override void CaseArtifactUse()
        {
            // Totals accumulate across relics: an existing Damage total of 0.1 plus this relic's
            // 0.2 gives 0.3.
            CharacterArtifact.Damage += Damage;
            CharacterArtifact.AttackSpeed += AttackSpeed;
            CharacterArtifact.ReloadTime += ReloadTime;

            // Skipped when zero, so WalkSpeed is only rescaled by relics that carry a speed bonus.
            // The factor trades the old running total for the new one, so WalkSpeed stays the base
            // speed times (1 + total) however many relics add to it.
            // ResetSpeed makes the current speed pick up the new WalkSpeed.
            if (MovementSpeed != 0)
            {
                CharacterArtifact.MovementSpeed += MovementSpeed;
                // Example: the total was 0.1 and this relic adds 0.2, so the total becomes 0.3 and
                // WalkSpeed is multiplied by 1.3 / 1.1, turning base × 1.1 into base × 1.3.
                CharacterMovement.WalkSpeed *= (1 + CharacterArtifact.MovementSpeed) / (1 + CharacterArtifact.MovementSpeed - MovementSpeed);
                CharacterMovement.ResetSpeed();  
            }

            CharacterArtifact.BulletSpeed += BulletSpeed;
            CharacterArtifact.RifleAttackSpeed += RifleAttackSpeed;
            CharacterArtifact.RifleReloadTime += RifleReloadTime;
            CharacterArtifact.ShotGunAttackSpeed += ShotGunAttackSpeed;
            CharacterArtifact.ShotGunReloadTime += ShotGunReloadTime;
            CharacterArtifact.MachineGunAttackSpeed += MachineGunAttackSpeed;
            CharacterArtifact.MachineGunReloadTime += MachineGunReloadTime;
            CharacterArtifact.CriticalRate += CriticalRate;
            CharacterArtifact.MagazineSize += MagazineSize;
            CharacterArtifact.Spread += Spread;
            CharacterArtifact.KnockbackForce += KnockbackForce;

            if (Bandage)
            {
                CharacterArtifact.Bandage = Bandage;
            }

            if (BulletExplosion)
            {
                CharacterArtifact.BulletExplosion = BulletExplosion;
            }

            if (Bounce)
            {
                CharacterArtifact.Bounce = Bounce;
            }

            if (BigBullet)
            {
                CharacterArtifact.BigBullet = BigBullet;
            }

            if (FlipBullet)
            {
                CharacterArtifact.FlipBullet = FlipBullet;
            }

            if (FourDirectionsBullet)
            {
                CharacterArtifact.FourDirectionsBullet = FourDirectionsBullet;
            }

            if (WrenchBullet)
            {
                CharacterArtifact.WrenchBullet = WrenchBullet;
            }

            if (CapsuleShield)
            {
                CharacterArtifact.CapsuleShield = CapsuleShield;
            }


            if (IgnoreEnviormentDamage_Poison)
            {
                CharacterArtifact.IgnoreEnviormentDamage_Poison = IgnoreEnviormentDamage_Poison;
            }

            if (IgnoreEnviormentDamage_Mud)
            {
                CharacterArtifact.IgnoreEnviormentDamage_Mud = IgnoreEnviormentDamage_Mud;
            }

            if (BallLightning)
            {
                CharacterArtifact.BallLightning = BallLightning;
                // The effect is spawned each time a relic with this switch is used, even if the
                // switch was already on.
                Singleton<FxManager>.Get().SpawnFx("prefab_fx_artifact_71", Owner);
            }

            if (SurroundShield)
            {
                CharacterArtifact.SurroundShield = SurroundShield;
                Singleton<FxManager>.Get().SpawnFx("prefab_fx_artifact_72", Owner.transform);
            }

            if (FreeArtifactReward)
            {
                CharacterArtifact.FreeArtifactReward = FreeArtifactReward;
            }

            if (BackwardSectorBullet)
            {
                CharacterArtifact.BackwardSectorBullet = BackwardSectorBullet;
            }

            if (ForwardSectorBullet)
            {
                CharacterArtifact.ForwardSectorBullet = ForwardSectorBullet;
            }

            if (EliteEnemy)
            {
                CharacterArtifact.EliteEnemy = EliteEnemy;
            }


            // Runs after all totals and switches are written, so the weapon refresh sees this
            // relic's values; CharacterHandleWeapon.CurrentWeapon must be set here.
            CharacterHandleWeapon.CurrentWeapon.UpdateArtifact();

            // The one-off grants below run only while this flag is true; the stat totals above are
            // applied regardless.
            if (ArtifactManager.NeedUpdateProperty)
            {
                if(Shield != 0)
                {
                    Health.GetArmor((int)Shield, null);
                }

                if(HPMax != 0)
                {
                    // Maximum health is raised before the HP grant and the reset to maximum, which
                    // follow in that order.
                    Health.AddMaximumHealth((int)HPMax);
                }

                if(HP != 0)
                {
                    Health.GetHealth((int)HP, null);
                }

                if(AddHPToMax)
                {
                    Health.ResetHealthToMaxHealth();
                }

                if(Ammo != 0)
                {
                    CharacterHandleWeapon.CurrentWeapon.WeaponAmmo.FillAmmo(Ammo);
                }

                if (AddAmmoToMax)
                {
                    CharacterHandleWeapon.CurrentWeapon.WeaponAmmo.FillAmmoToFull();
                }
                if(Coin != 0)
                {
                    // Sent as an inventory Pick event for Data_Coin into its own target inventory
                    // with quantity (int)Coin, so 12.8 sends 12.
                    MMInventoryEvent.Trigger(MMInventoryEventType.Pick, null, Data_Coin.TargetInventoryName, Data_Coin, (int)Coin, 0);
                }


            }

            // Outside the flag check, so the coin-drop bonus is added on every call, stacking like
            // the stat totals.
            if (CoinDrop != 0)
            {
                Inventory.CoinDrop += CoinDrop;
            }

        }
    }
}
