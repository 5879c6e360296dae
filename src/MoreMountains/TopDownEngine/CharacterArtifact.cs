// The game's CharacterArtifact ability: running totals of the relic bonuses and flags, and the on-hit callback relics hook.
using System;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Holds summed bonus values and on/off flags that other components read. Character.Start adds
    /// the saved magazine upgrade to MagazineSize, weapons pick the values up through
    /// UpdateArtifact, and Health.Damage fires OnHitTrigger.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Abilities/Character Artifact")]
    public class CharacterArtifact : CharacterAbility
    {
        [Header("加成")]
        public float Damage;
        public float AttackSpeed;
        public float ReloadTime;
        public float MovementSpeed;
        public float BulletSpeed;
        public float RifleAttackSpeed;
        public float RifleReloadTime;
        public float ShotGunAttackSpeed;
        public float ShotGunReloadTime;
        public float MachineGunAttackSpeed;
        public float MachineGunReloadTime;
        public float CriticalRate;
        /// <summary>
        /// Character.Start adds the saved ExtraMagazine value to this for the player in a level.
        /// </summary>
        public float MagazineSize;
        public float Spread;
        public float KnockbackForce;

        [Header("效果")]
        public bool Bandage;
        public bool BulletExplosion;
        public bool Bounce;
        public bool BigBullet;
        public bool FlipBullet;
        public bool FourDirectionsBullet;
        public bool WrenchBullet;
        public bool CapsuleShield;
        public bool IgnoreEnviormentDamage_Poison;
        public bool IgnoreEnviormentDamage_Mud;
        public bool BallLightning;
        public bool SurroundShield;
        public bool FreeArtifactReward;
        public bool BackwardSectorBullet;
        public bool ForwardSectorBullet;
        public bool EliteEnemy;

        // 受击时由 Health 调用
        public Action OnHitTrigger;
    }
}
