using UnityEngine;
using MoreMountains.Tools;

/// <summary>
/// 2D范围攻击
/// 每次攻击结束迟后一定时间才进行下一次攻击
/// </summary>
public class AIActionBossAttack2D : AIAction
{
    public float timeBetweenAttack;

    [MMReadOnly]
    public float timeBetweenAttackTimer;

    protected BossBase _boss;

    /// <summary>
    /// On init we grab our boss
    /// </summary>
    protected override void Initialization()
    {
        _boss = this.GetComponent<BossBase>();
    }

    /// <summary>
    /// On PerformAction, attacks if the boss isn't attacking and the timer is done, or just decreases the timer if it's > 0.
    /// </summary>
    public override void PerformAction()
    {
        // The gap only counts down while the boss is not attacking, so each pause starts after an
        // attack ends rather than when it starts.
        if (!_boss._isAttacking)
        {
            if (timeBetweenAttackTimer > 0f)  // 间隔时间计时
            {
                timeBetweenAttackTimer -= Time.deltaTime;
                if (timeBetweenAttackTimer <= 0f)  // 间隔时间到
                {
                    timeBetweenAttackTimer = 0f;
                    Attack();
                }
            }
            else  // 开始攻击
            {
                // A zero timer attacks at once. This covers the first frame and a
                // timeBetweenAttack of 0.
                Attack();
            }
        }
    }

    /// <summary>
    /// Resets the timer and tells the boss to attack
    /// </summary>
    protected virtual void Attack()
    {
        // The timer is reset before the boss attacks, so the next gap uses the current
        // timeBetweenAttack.
        timeBetweenAttackTimer = timeBetweenAttack;

        _boss.Attack();
    }
}
