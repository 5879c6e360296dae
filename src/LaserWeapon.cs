/*
 * A weapon that fires one continuous pooled laser instead of separate bullets. Initialization
 * finds an object pooler. CaseWeaponUse takes a laser from the pool, binds it to this weapon and
 * its owner, starts a looping sound, and moves the weapon into continuous attack. While a laser
 * exists, LateUpdate moves it to the spawn offset and rotates it to the aim angle each frame.
 * Going idle, stopping, or a PlayerDeath engine event destroys the laser, which returns it to the
 * pool, and stops the sound.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;


/// <summary>
/// 激光武器
/// </summary>
public class LaserWeapon : Weapon, MMEventListener<TopDownEngineEvent> 
{
    [Header("Audio")]
    public AudioClip LaserAudio;

    public MMObjectPooler ObjectPooler { get; set; }

    // 可配置属性 -------------------------------------------------------------------------
    [Header("Spawn")]
    public Vector3 ProjectileSpawnOffset = Vector3.zero;
    [MMReadOnly]
    public Vector3 SpawnPosition = Vector3.zero;
    [MMReadOnly]
    public Vector3 SpawnRotation = Vector3.zero;

    /// <summary>
    /// A copy of the spawn offset with y negated, used when the weapon is flipped along with its
    /// character.
    /// </summary>
    protected Vector3 _flippedProjectileSpawnOffset;
    protected Vector3 _randomSpreadDirection;
    protected bool _poolInitialized = false;
    protected Transform _projectileSpawnTransform = null;
    /// <summary>
    /// The one active beam; null means no laser is firing.
    /// </summary>
    protected Laser _currentLaser;
    /// <summary>
    /// Handle to the looping laser sound, kept so it can be stopped later.
    /// </summary>
    protected AudioSource _currentLaserAudio;

    public override void Initialization()
    {
        base.Initialization();

        _aimableWeapon = this.GetComponent<WeaponAim>();

        // 对象池初始化
        if (!_poolInitialized)
        {
            // 多对象池
            if (this.GetComponent<MMMultipleObjectPooler>() != null)
            {
                this.ObjectPooler = this.GetComponent<MMMultipleObjectPooler>();
            }

            // 单对象池
            if (this.GetComponent<MMSimpleObjectPooler>() != null)
            {
                // Checked after the multiple pooler, so if both are attached the simple pooler is
                // used.
                this.ObjectPooler = this.GetComponent<MMSimpleObjectPooler>();
            }

            if (this.ObjectPooler == null)
            {
                Debug.LogWarning(this.name + " : no object pooler (simple or multiple) is attached to this Projectile Weapon, it won't be able to shoot anything.");
                // Returns before _poolInitialized is set, so the next Initialization searches for
                // a pooler again.
                return;
            }

            if (FlipWeaponOnCharacterFlip)
            {
                _flippedProjectileSpawnOffset = ProjectileSpawnOffset;
                _flippedProjectileSpawnOffset.y = -_flippedProjectileSpawnOffset.y;
            }

            _poolInitialized = true;
        }
    }

    /// <summary>
    /// Runs after aiming updates, so the beam follows this frame's angle.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (_currentLaser)
        {
            DetermineSpawnPosition();
            _currentLaser.transform.localPosition = SpawnPosition;
            // The Z Euler angle is set to the absolute aim angle, so the laser's right axis, which
            // is its ray direction, points where the weapon aims.
            _currentLaser.transform.localEulerAngles = Vector3.forward * _aimableWeapon.CurrentAngleAbsolute;
        }
    }

    /// <summary>
    /// 机构抵达idle状态执行指令方法
    /// </summary>
    public override void CaseWeaponIdle()
    {
        base.CaseWeaponIdle();

        WeaponStopMMFeedback?.PlayFeedbacks();

        // 激光销毁
        if (_currentLaser)
        {
            // Destroy resets the beam and returns it to the pool; clearing the reference stops
            // LateUpdate from moving it.
            _currentLaser.Destroy();
            _currentLaser = null;
            SoundManager.Instance.StopLoopingSound(_currentLaserAudio);
        }
    }

    public override void CaseWeaponUse()
    {
        // 生成激光
        SpawnLaser(SpawnPosition);
        WeaponState.ChangeState(WeaponStates.WeaponContinuousAttacking); 
    }

    public virtual void SpawnLaser(Vector3 spawnPosition)
    {
        GameObject newlaser;

        // Returns with no laser when the pool gives nothing.
        newlaser = ObjectPooler.GetPooledGameObject();
        if (newlaser == null) { return; }
        if (newlaser.GetComponent<MMPoolableObject>() == null)
        {
            // Objects in the pool must be poolable, otherwise Destroy could not return them.
            throw new Exception(gameObject.name + " is trying to spawn objects that don't have a PoolableObject component.");
        }
    
        // 激活激光对象
        newlaser.gameObject.SetActive(true);

        _currentLaser = newlaser.GetComponent<Laser>();

        if (_currentLaser != null)
        {
            // The stats have to be set on each spawn, because a pooled laser may have been used by
            // a different weapon before.
            _currentLaser.SetWeapon(this);
            if (Owner != null)
            {
                _currentLaser.SetOwner(Owner.gameObject);
            }
        }

        _currentLaser.transform.localPosition = SpawnPosition;
        _currentLaser.transform.localEulerAngles = Vector3.forward * _aimableWeapon.CurrentAngleAbsolute;

        WeaponUsedMMFeedback?.PlayFeedbacks();

        // Plays a looping sound and keeps its handle so the idle or stop paths can end it.
        _currentLaserAudio = SoundManager.Instance.PlaySound(LaserAudio, Vector3.zero, true);
    }

    public override void WeaponStop()
    {
        WeaponStopMMFeedback?.PlayFeedbacks();

        if (_currentLaser)
        {
            _currentLaser.Destroy();
            _currentLaser = null;
            SoundManager.Instance.StopLoopingSound(_currentLaserAudio);
        }
    }

    /// <summary>
    /// With offset (1, 0.5, 0), no rotation and the weapon at the origin: not flipped gives (1,
    /// 0.5, 0); flipped with FlipWeaponOnCharacterFlip gives origin minus (1, -0.5, 0), which is
    /// (-1, 0.5, 0).
    /// </summary>
    public virtual void DetermineSpawnPosition()
    {
        if (Flipped)
        {
            if (FlipWeaponOnCharacterFlip)
            {
                SpawnPosition = transform.position - transform.rotation * _flippedProjectileSpawnOffset;
            }
            else
            {
                SpawnPosition = transform.position - transform.rotation * ProjectileSpawnOffset;
            }
        }
        else
        {
            SpawnPosition = transform.position + transform.rotation * ProjectileSpawnOffset;
        }
    }
    /// <summary>
    /// Draws the computed spawn point in the editor when the weapon is selected.
    /// </summary>
    protected virtual void OnDrawGizmosSelected()
    {
        DetermineSpawnPosition();
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(SpawnPosition, 0.2f);
    }

    public virtual void OnMMEvent(TopDownEngineEvent engineEvent)
    {
        switch (engineEvent.EventType)
        {                
            // When the player dies, the weapon stops, so the laser is not left firing.
            case TopDownEngineEventTypes.PlayerDeath:
                CaseWeaponStop();
                break;           
        }
    }
    /// <summary>
    /// Listening starts on enable and stops on disable, so a disabled weapon gets no engine events.
    /// </summary>
    protected virtual void OnEnable()
    {
        this.MMEventStartListening<TopDownEngineEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<TopDownEngineEvent>();
    }
}
