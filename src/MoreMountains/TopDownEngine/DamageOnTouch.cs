// The game's version of TopDownEngine's DamageOnTouch: damages the Health it touches, with critical hits, knockback and an owner Character.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// A 2D trigger hit runs Colliding, which filters the target, rolls a critical hit and passes
    /// the damage to the target's Health, then pushes Characters away.
    /// </summary>
    [AddComponentMenu("TopDown Engine/Character/Damage/Damage On Touch")]
    public class DamageOnTouch : MonoBehaviour
    {
        [Header("Damage Caused")]
        public int DamageCaused = 10;
        /// <summary>
        /// A percentage out of 100: 100 or more always crits, and 0 or less never does.
        /// </summary>
        public int CriticalRate = 0;
        public float ExtraKnockbackForce = 0f;
        public float InvincibilityDuration = 0.5f;

        [Header("Owner")]
        public GameObject Owner;
        public Character OwnerScript;

        public int LastDamageDealt { get; protected set; }
        public bool LastHitWasCritical { get; protected set; }

        protected List<GameObject> _ignoredGameObjects = new List<GameObject>();

        public Character OwnerCharacter
        {
            get
            {
                // OwnerScript wins; otherwise Owner is searched for a Character on every access.
                if (OwnerScript != null)
                {
                    return OwnerScript;
                }
                return Owner != null ? Owner.GetComponent<Character>() : null;
            }
        }

        public virtual void IgnoreGameObject(GameObject newIgnoredGameObject)
        {
            if (!_ignoredGameObjects.Contains(newIgnoredGameObject))
            {
                _ignoredGameObjects.Add(newIgnoredGameObject);
            }
        }

        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            Colliding(collider.gameObject);
        }

        /// <summary>
        /// 只伤害与拥有者阵营不同的角色（无拥有者或目标不是角色时都可伤害）；按暴击率决定暴击
        /// </summary>
        public virtual void Colliding(GameObject collider)
        {
            if (!enabled || !gameObject.activeInHierarchy || collider == null || _ignoredGameObjects.Contains(collider))
            {
                return;
            }
            Character ownerCharacter = OwnerCharacter;
            // The owner itself is never hit.
            if (ownerCharacter != null && collider == ownerCharacter.gameObject)
            {
                return;
            }
            Health health = collider.GetComponent<Health>();
            // Objects without Health are ignored, as are those that are invulnerable, dead,
            // disabled or inside their invincibility window.
            if (health == null || !health.CanTakeDamageThisFrame())
            {
                return;
            }
            Character target = collider.GetComponent<Character>();
            // There is no damage within one CharacterType, while a Health object with no Character
            // is always hit.
            if (ownerCharacter != null && target != null && target.CharacterType == ownerCharacter.CharacterType)
            {
                return;
            }

            // Random.Range with ints excludes 100 and yields 0 to 99, so a rate of 25 crits on 25
            // of the 100 values.
            LastHitWasCritical = Random.Range(0, 100) < CriticalRate;
            LastDamageDealt = LastHitWasCritical ? DamageCaused * GameConstants.DamageRatio_Critical : DamageCaused;
            // Health.Kill later resolves the killer from this object, either through its Character
            // or through its own DamageOnTouch owner.
            GameObject instigator = Owner != null ? Owner : (ownerCharacter != null ? ownerCharacter.gameObject : gameObject);
            health.Damage(LastDamageDealt, instigator, 0f, InvincibilityDuration);
            // 击退：角色被推离伤害来源 ExtraKnockbackForce 的距离
            if (target != null && ExtraKnockbackForce > 0f)
            {
                Vector3 direction = collider.transform.position - transform.position;
                direction.z = 0f;
                // Moves the target directly, with no physics. A target at the same position gets a
                // zero direction and stays put.
                collider.transform.position += direction.normalized * ExtraKnockbackForce;
            }
        }
    }
}
