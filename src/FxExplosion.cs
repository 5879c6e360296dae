/*
 * Explosion effect whose damage comes from its spawn arguments, copied into the DamageOnTouch
 * component found on the same object.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;

public class FxExplosion : FxBase
{
    DamageOnTouch damageOnTouch;
    public override void Awake()
    {
        damageOnTouch = GetComponent<DamageOnTouch>();
    }
    /// <summary>
    /// Expects arguments in this order: position as a Vector3, damage as an int, critical rate as
    /// an int, and owner as a Character. A boxed value of another type makes its cast throw.
    /// </summary>
    public override void OnSpawn(params object[] param)
    {
        lifeTimer = lifeTime;
        transform.position = (Vector3)param[0];
        MyTools.AddChild_ClearNothing(transform, Singleton<FxManager>.Get().fxRoot, true);
        damageOnTouch.DamageCaused = (int)param[1];
        damageOnTouch.CriticalRate = (int)param[2];
        damageOnTouch.OwnerScript = (Character)param[3];
    }
}
