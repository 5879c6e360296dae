/*
 * Drives a pooled laser beam. Each frame a ray is cast from the Scaler's position along the facing
 * direction, and the damage collider, the beam sprite's scale and shader value, and the impact
 * effect are all stretched to the hit distance, or to MaxRayDistance if nothing is hit. A weapon
 * must call SetWeapon and SetOwner after taking the laser from the pool, so its damage values come
 * from the weapon and its owner is ignored. Destroy collapses everything back to zero length
 * before the laser returns to the pool.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

/// <summary>
/// 激光
/// </summary>
public class Laser : MMPoolableObject
{
    [Header("Light")]
    public SFLight Light;
    [Header("Settings")]
    public float MaxRayDistance = 43f;
    public LayerMask ObstacleMask;
    public string ExplosionFxName;

    [MMReadOnly]
    public Transform Scaler;  // 激光缩放

    protected Weapon _weapon;
    protected GameObject _owner;
    protected DamageOnTouch _damageOnTouch;
    protected BoxCollider2D _collider2D;
    protected Material _scalerMat;
    protected Transform _explosion;

    /// <summary>
    /// Expects a child named "Model" with "Scaler" (whose first child has the beam SpriteRenderer)
    /// and "BulletImpact"; a missing child throws here.
    /// </summary>
    protected virtual void Awake()
    {
        _collider2D = GetComponent<BoxCollider2D>();
        _damageOnTouch = GetComponent<DamageOnTouch>();

        Transform modelRoot = transform.Find("Model");
        Scaler = modelRoot.Find("Scaler");
        // Reading .material gives this renderer its own material instance, so setting _Scaler does
        // not change other lasers.
        _scalerMat = Scaler.GetChild(0).GetComponent<SpriteRenderer>().material;
        _explosion = modelRoot.Find("BulletImpact");
    }

    /// <summary>
    /// Copies damage, critical rate and knockback from the weapon, so a reused laser takes the
    /// stats of whichever weapon spawned it last.
    /// </summary>
    public virtual void SetWeapon(Weapon newWeapon)
    {
        _weapon = newWeapon;
        // 更新伤害类型
        _damageOnTouch.DamageCaused = newWeapon.DamageCaused;
        _damageOnTouch.CriticalRate = newWeapon.CriticalRate;
        _damageOnTouch.ExtraKnockbackForce = newWeapon.ExtraKnockbackForce;
    }

    public virtual void SetOwner(GameObject newOwner)
    {
        _owner = newOwner;
        DamageOnTouch damageOnTouch = this.gameObject.MMGetComponentNoAlloc<DamageOnTouch>();
        if (damageOnTouch != null)
        {
            damageOnTouch.Owner = newOwner;
            // Ignoring the owner keeps the beam from damaging the character who fires it.
            damageOnTouch.IgnoreGameObject(newOwner);
        }
    }

    public Character GetOwner()
    {
        return _weapon.Owner;
    }

    /// <summary>
    /// 检测激光位置
    /// </summary>
    private void RayCast()
    {
        // The localScale.x sign flips the ray direction when the laser is mirrored.
        RaycastHit2D hit = MMDebug.RayCast(Scaler.position, transform.right * transform.localScale.x, MaxRayDistance, ObstacleMask, MMColors.Green, true);

        if (hit)
        {
            // The box is centred at half the hit distance so that it spans from the origin to the
            // hit point; a hit at 10 gives offset 5 and size 10.
            _collider2D.offset = Vector2.right * hit.distance / 2f;
            _collider2D.size = new Vector2(hit.distance, 1);

            Scaler.transform.localScale = new Vector3(hit.distance, 1, 1);
            _scalerMat.SetFloat("_Scaler", hit.distance / 2);

            _explosion.transform.localPosition = Vector3.right * hit.distance;
        }
        else
        {
            _collider2D.offset = Vector2.right * MaxRayDistance / 2f;
            _collider2D.size = new Vector2(MaxRayDistance, 1);

            Scaler.transform.localScale = new Vector3(MaxRayDistance, 1, 1);
            _scalerMat.SetFloat("_Scaler", MaxRayDistance / 2);

            _explosion.transform.localPosition = Vector3.right * MaxRayDistance;
        }
    }

    /// <summary>
    /// Collapses the collider, beam and impact point to zero so a pooled laser shows no leftover
    /// beam when it is next activated.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        _collider2D.offset = Vector2.zero;
        _collider2D.size = Vector2.one;

        Scaler.transform.localScale = Vector3.zero;
        _scalerMat.SetFloat("_Scaler", 0);

        _explosion.transform.localPosition = Vector3.zero;
    }

    protected override void Update()
    {
        RayCast();
    }

    /// <summary>
    /// Shows the light only when the Bloom setting is on.
    /// </summary>
    protected override void OnEnable()
    {
        if (Light)
        {
            Light.enabled = GameManager.Instance.Settings.Bloom;
        }
    }
}
