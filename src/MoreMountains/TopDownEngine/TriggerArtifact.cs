/*
 * Adds hit-triggered effects to a passive relic. Initialization subscribes OnHitTrigger to
 * CharacterArtifact.OnHitTrigger and CaseArtifactStop removes it. A hit may spawn a 5 or 10 coin
 * reward and start the capsule shield, which Update counts down while keeping damage disabled,
 * then follows with a cooldown.
 */
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    //触发型遗物
    public class TriggerArtifact : PassiveArtifact
    {
        public override void Initialization()
        {
            base.Initialization();
            // Paired with the removal in CaseArtifactStop; without it the handler stays attached
            // after the relic stops.
            CharacterArtifact.OnHitTrigger += OnHitTrigger;
        }

        public override void CaseArtifactUse()
        {
            base.CaseArtifactUse();

        }

        public override void CaseArtifactStop()
        {
            CharacterArtifact.OnHitTrigger -= OnHitTrigger;
        }

        public virtual void OnHitTrigger()
        {
            if(OnHitCoinDrop)
            {
                // The int Random.Range excludes its upper bound, so it yields 0 or 1 and each
                // amount has an even chance.
                LevelManager.Instance.SpawnCoinReward(Random.Range(0, 2) == 0 ? 5 : 10, Owner.transform.position);
            }




            // 标志位守卫：只有未触发 && 冷却结束才开启护盾
            if (CapsuleShield && !CapsuleShieldIsTriggering && CapsuleShieldCdTimer <= 0)
            {
                // With the defaults, a hit at 0s blocks damage until about 5s, and a new start is
                // refused until about 15s.
                CapsuleShieldIsTriggering = true;              // 标记已开启
                CapsuleShieldTimer = CapsuleShieldTime;
                Singleton<FxManager>.Get().SpawnFx("prefab_fx_artifact_33", Owner.transform);
                Health.DamageDisabled();
            }
        }

        public virtual void OnClearRoomTrigger()
        {

        }

        public virtual void OnAttackTrigger()
        {

        }
        public virtual void OnKillEnemyTrigger()
        {

        }
        public virtual void OnDieTrigger()
        {

        }


        private void Update()
        {
            if(CapsuleShield)
            {
                if(CapsuleShieldTimer > 0)
                {
                    CapsuleShieldTimer -= Time.deltaTime;
                    // Damage is disabled again every frame while the timer runs, not just when the
                    // shield starts.
                    Health.DamageDisabled();

                    if (CapsuleShieldTimer <= 0)
                    {
                        CapsuleShieldIsTriggering = false;          // 重置标志位
                        Health.DamageEnabled();
                        CapsuleShieldCdTimer = CapsuleShieldCdTime;
                    }
                }

                // A cooldown set on expiry just above starts counting down in that same frame.
                if(CapsuleShieldCdTimer > 0)
                {
                    CapsuleShieldCdTimer -= Time.deltaTime;
                }
            }
        }
    }
}
