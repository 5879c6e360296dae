// Base of the bosses: Attack marks the boss attacking for attackDuration seconds.
using System.Collections;
using UnityEngine;

public class BossBase : MonoBehaviour
{
    public bool _isAttacking;
    public float attackDuration = 1f;

    public virtual void Attack()
    {
        _isAttacking = true;
        StartCoroutine(AttackRoutine());
    }

    protected virtual IEnumerator AttackRoutine()
    {
        yield return new WaitForSeconds(attackDuration);
        _isAttacking = false;
    }
}
