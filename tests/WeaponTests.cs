/*
 * Builds small scenes by hand to check combat code: a laser weapon that casts against walls and
 * enemies, a boss attack timed by an AI brain, pooled effects from FxManager, bullet re-pooling, a
 * hero's weapons fed from an inventory, and DamageOnTouch. Body and Laser assemble the characters
 * and weapon that several tests share, and input goes through InputManager button calls followed
 * by EngineHost frames. Damage checks use 20-health bodies, so each expected value is 20 minus the
 * damage dealt, scaled by GameConstants.DamageRatio_Critical for crits.
 */
using System.Linq;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using ND_VariaBULLET;
using UnityEngine;
using Xunit;

// Laser, boss attack, effects, bullet pooling, weapon use and damage.
public class WeaponTests : GameTest
{
    /// <summary>
    /// The laser's obstacle mask holds these two layers; the hero's layer 9 is in neither, so a
    /// beam never stops at it.
    /// </summary>
    const int WallLayer = 8, EnemyLayer = 13;

    static Character Body(string name, Character.CharacterTypes type, Vector3 at, int layer, int hp = 20)
    {
        var go = new GameObject(name) { layer = layer };
        // Components are added while inactive so Character and Health start only on activation,
        // after health is set to hp.
        go.SetActive(false);
        go.transform.position = at;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Character>().CharacterType = type;
        var health = go.AddComponent<Health>();
        health.MaximumHealth = health.InitialHealth = hp;
        go.SetActive(true);
        return go.GetComponent<Character>();
    }

    // A character holding a laser weapon whose pooler serves a laser prefab (Model/Scaler/beam sprite, Model/BulletImpact).
    static LaserWeapon Laser(Character owner, AudioClip clip)
    {
        Transform prefabs = Make("Prefabs").transform;
        // Inactive so the laser prefab itself never runs; the pooler makes the instance that
        // fires.
        prefabs.gameObject.SetActive(false);
        var laser = Make("Laser", prefabs, typeof(BoxCollider2D), typeof(DamageOnTouch), typeof(Laser));
        laser.GetComponent<Laser>().ObstacleMask = (1 << WallLayer) | (1 << EnemyLayer);
        var model = Make("Model", laser.transform);
        Make("Beam", Make("Scaler", model.transform).transform, typeof(SpriteRenderer));
        Make("BulletImpact", model.transform);

        var weaponGo = Make("LaserWeapon", owner.transform, typeof(WeaponAim), typeof(MMSimpleObjectPooler));
        var pooler = weaponGo.GetComponent<MMSimpleObjectPooler>();
        pooler.GameObjectToPool = laser;
        // One pooled laser, so FindObjectsOfType finds exactly one beam.
        pooler.PoolSize = 1;
        var weapon = weaponGo.AddComponent<LaserWeapon>();
        // The beam starts one unit in front of the owner, at x = 1 for an owner at the origin.
        weapon.ProjectileSpawnOffset = new Vector3(1, 0, 0);
        weapon.LaserAudio = clip;
        owner.gameObject.AddComponent<CharacterHandleWeapon>().InitialWeapon = weapon;
        return weapon;
    }

    /// <summary>
    /// Null once no AudioSource holds the clip any more.
    /// </summary>
    static AudioSource Playing(AudioClip clip) => UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(a => a.clip == clip);

    [Fact]
    public void Laser_CastsToFirstObstacle_DamagesButOwner_SoundLastsWithIt()
    {
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("SoundManager").AddComponent<SoundManager>();
        var hero = Body("Hero", Character.CharacterTypes.Player, Vector3.zero, 9);
        var clip = new AudioClip();
        LaserWeapon weapon = Laser(hero, clip);
        var wall = Make("Wall", null, typeof(BoxCollider2D));
        wall.layer = WallLayer;
        wall.transform.position = new Vector3(5, 0, 0);
        var enemy = Body("Enemy", Character.CharacterTypes.AI, new Vector3(9, 0, 0), EnemyLayer);
        // One frame lets the weapon and pooler start before the shot.
        EngineHost.Frame();

        InputManager.Instance.ShootButtonDown();
        EngineHost.Frames(3);
        Laser beam = UnityEngine.Object.FindObjectsOfType<Laser>().Single();
        Assert.True(beam.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 0, 0), beam.transform.position);
        // Worked: the wall's default 1-unit collider at x = 5 has its near side at 4.5, and 4.5 -
        // 1 = 3.5 from the beam's start.
        Assert.Equal(3.5f, beam.GetComponent<BoxCollider2D>().size.x, 3);
        Assert.True(Playing(clip).isPlaying);

        wall.SetActive(false);
        EngineHost.Frame();
        // With the wall gone the cast reaches the enemy: its near side 8.5 minus 1 gives 7.5.
        Assert.Equal(7.5f, beam.GetComponent<BoxCollider2D>().size.x, 3);

        Touch(beam.GetComponent<DamageOnTouch>(), enemy);
        Touch(beam.GetComponent<DamageOnTouch>(), hero);
        Assert.Equal(20 - weapon.DamageCaused, enemy.GetComponent<Health>().CurrentHealth);
        // Touching the owner deals nothing, so the hero keeps 20.
        Assert.Equal(20, hero.GetComponent<Health>().CurrentHealth);

        InputManager.Instance.ShootButtonUp();
        EngineHost.Frames(3);
        // Releasing stops the beam and removes its sound within three frames.
        Assert.False(beam.gameObject.activeSelf);
        Assert.Null(Playing(clip));
    }

    [Fact]
    public void PlayerDeath_StopsAnEnemysLaserAndItsSound()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        // 5 health, so the hit of 5 below kills the hero.
        var hero = Body("Hero", Character.CharacterTypes.Player, Vector3.zero, 9, 5);
        var turret = Body("Turret", Character.CharacterTypes.AI, new Vector3(0, 5, 0), EnemyLayer);
        var clip = new AudioClip();
        LaserWeapon weapon = Laser(turret, clip);
        EngineHost.Frame();
        // Starts the turret's laser directly, without input.
        weapon.WeaponInputStart();
        EngineHost.Frames(3);
        Laser beam = UnityEngine.Object.FindObjectsOfType<Laser>().Single();
        Assert.True(beam.gameObject.activeSelf);

        hero.GetComponent<Health>().Damage(5, turret.gameObject, 0f, 0f);
        EngineHost.Frames(2);
        // Two frames after the player's death the enemy's beam is off and its sound gone.
        Assert.False(beam.gameObject.activeSelf);
        Assert.Null(Playing(clip));
    }

    class CountingBoss : BossBase
    {
        public int Attacks;
        /// <summary>
        /// Counts Attack calls while keeping the base behaviour.
        /// </summary>
        public override void Attack() { Attacks++; base.Attack(); }
    }

    /// <summary>
    /// Puts the action in a one-state AIBrain beside a boss busy for 1 s per attack, runs the
    /// frames and returns the count.
    /// </summary>
    static int Attacks(AIAction action, int frames)
    {
        var boss = action.gameObject.AddComponent<CountingBoss>();
        boss.attackDuration = 1f;
        var brain = action.gameObject.AddComponent<AIBrain>();
        brain.States.Add(new AIState { StateName = "State", Actions = { action } });
        EngineHost.Frames(frames);
        return boss.Attacks;
    }

    [Fact]
    public void BossAttack_AttacksWhenNotAttackingAfterTheGap_DoNothingNever()
    {
        var attack = new GameObject("Boss").AddComponent<AIActionBossAttack2D>();
        attack.timeBetweenAttack = 0.5f;
        // 100 frames of 1/60 s: attack at once, busy 1 s, wait 0.5 s, attack again.
        Assert.Equal(2, Attacks(attack, 100));
        // An action that does nothing never starts an attack.
        Assert.Equal(0, Attacks(new GameObject("Idle").AddComponent<AIActionDoNothing>(), 100));
    }

    [Fact]
    public void SpawnFx_PlacesRunsDelayAndLifeThenReusesFromPool()
    {
        FxManager fxManager = Singleton<FxManager>.Get();
        FxBase fx = fxManager.SpawnFx("prefab_fx_enemyspawn", new Vector3(3, 4, 0));
        int fired = 0;
        fx.onDelay = () => fired++;
        Assert.Equal(new Vector3(3, 4, 0), fx.transform.position);
        EngineHost.Frames(12);
        // After 12 frames the delay callback has not run; by 24 it has run exactly once.
        Assert.Equal(0, fired);
        EngineHost.Frames(12);
        Assert.Equal(1, fired);
        EngineHost.Frames(40);
        // By 64 frames in all the effect's life has ended and it is inactive in the pool.
        Assert.False(fx.gameObject.activeSelf);

        // The next spawn of the same prefab reuses that instance and moves it to the new position.
        Assert.Same(fx, fxManager.SpawnFx("prefab_fx_enemyspawn", new Vector3(-1, 0, 0)));
        Assert.Equal(new Vector3(-1, 0, 0), fx.transform.position);

        var hero = Body("Hero", Character.CharacterTypes.Player, new Vector3(2, 2, 0), 9);
        FxBase onTransform = fxManager.SpawnFx("prefab_fx_pickaid_explosion", hero.transform);
        FxBase onCharacter = fxManager.SpawnFx("prefab_fx_artifact_71", hero);
        // Spawned on a transform or on a character, the effect is parented to the hero.
        Assert.Same(hero.transform, onTransform.transform.parent);
        Assert.Same(hero.transform, onCharacter.transform.parent);
        EngineHost.Frames(40);
        // When the explosion's life ends it returns under fxRoot, inactive; the artifact effect on
        // the character is still running after 40 frames.
        Assert.Same(fxManager.fxRoot, onTransform.transform.parent);
        Assert.False(onTransform.gameObject.activeSelf);
        Assert.True(onCharacter.gameObject.activeSelf);
    }

    [Fact]
    public void FxExplosion_DamagesWithGivenDamageCritAndOwner()
    {
        var hero = Body("Hero", Character.CharacterTypes.Player, Vector3.zero, 9);
        var enemy = Body("Enemy", Character.CharacterTypes.AI, new Vector3(1, 0, 0), EnemyLayer);
        // Damage 7 with crit rate 100, so every hit is critical, and the hero as owner.
        FxBase fx = Singleton<FxManager>.Get().SpawnFx(Fx.Fx_Bullet_Explosion_07, new Vector3(1, 1, 0), 7, 100, hero);
        Touch(fx.GetComponent<DamageOnTouch>(), enemy);
        Touch(fx.GetComponent<DamageOnTouch>(), hero);
        Assert.Equal(20 - 7 * GameConstants.DamageRatio_Critical, enemy.GetComponent<Health>().CurrentHealth);
        // The owner takes no damage from its own explosion.
        Assert.Equal(20, hero.GetComponent<Health>().CurrentHealth);
    }

    [Fact]
    public void IPool_BanksBulletWhileRoom_ElseDestroys_CountDropsEither()
    {
        // Room for one banked bullet, with two counted as active.
        GlobalShotBank.Instance.PoolMaxSize = 1;
        GlobalShotManager.Instance.ActiveBullets = 2;
        var first = Make("Bullet1", null, typeof(IPool));
        var second = Make("Bullet2", null, typeof(IPool));
        ((IRePoolable)first.GetComponent<IPool>()).RePool(null);
        // The first bullet fits: it is deactivated, moved under GlobalShotBank, and the active
        // count drops from 2 to 1.
        Assert.False(first.activeSelf);
        Assert.Same(GlobalShotBank.Instance.transform, first.transform.parent);
        Assert.Equal(1, GlobalShotManager.Instance.ActiveBullets);

        ((IRePoolable)second.GetComponent<IPool>()).RePool(null);
        // The bank is full, so the second bullet is destroyed; Destroy takes effect at the end of
        // the frame, hence the frame before the check.
        EngineHost.Frame();
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(second == null);
        Assert.Equal(0, GlobalShotManager.Instance.ActiveBullets);
    }

    /// <summary>
    /// The item's equippable is a Weapon with WeaponAmmo under the inactive prefabs parent;
    /// magazine and reserve become Ammo and MaxAmmo.
    /// </summary>
    static InventoryWeapon Item(Transform prefabs, string id, int magazine, int reserve, int damage)
    {
        var weapon = Make("weapon_" + id, prefabs, typeof(WeaponAmmo), typeof(Weapon)).GetComponent<Weapon>();
        return new InventoryWeapon { ItemID = id, EquippableWeapon = weapon, Ammo = magazine, MaxAmmo = reserve, Damage = damage, FireRate = 0.1f, ReloadTime = 0.5f };
    }

    /// <summary>
    /// Press and release on consecutive frames, then wait; 20 frames outlast the 0.1 s fire rate
    /// and 60 outlast the 0.5 s reload.
    /// </summary>
    static void Tap(int frames = 20)
    {
        InputManager.Instance.ShootButtonDown();
        EngineHost.Frame();
        InputManager.Instance.ShootButtonUp();
        EngineHost.Frames(frames);
    }

    [Fact]
    public void HeroWeapon_Fires_Reloads_EmptyShotReloads_SwitchesWithRelics()
    {
        new GameObject("InputManager").AddComponent<InputManager>();
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var weapons = new GameObject("WeaponInventory").AddComponent<Inventory>();
        // Not persistent, so this inventory neither loads nor saves and keeps the content set
        // below.
        weapons.Persistent = false;
        // First weapon: 2 rounds, 2 in reserve, damage 10; second: 5 rounds, 10 in reserve, damage
        // 20.
        weapons.Content = new InventoryItem[] { Item(prefabs, "02_01", 2, 2, 10), Item(prefabs, "04_01", 5, 10, 20) };
        var hero = Body("Hero", Character.CharacterTypes.Player, Vector3.zero, 9);
        hero.gameObject.AddComponent<CharacterArtifact>();
        var handle = hero.gameObject.AddComponent<CharacterHandleWeapon>();
        handle.NoAmmo = Make("NoAmmo", hero.transform);
        handle.NoAmmo.SetActive(false);
        hero.gameObject.AddComponent<CharacterInventory>();
        EngineHost.Frame();
        Weapon first = handle.CurrentWeapon;
        Assert.Equal(2, first.CurrentAmmoLoaded);

        Tap();
        Assert.Equal(1, first.CurrentAmmoLoaded);
        Tap(60);  // the last round: reloads from WeaponAmmo
        Assert.Equal(2, first.CurrentAmmoLoaded);
        // Worked: the 2 reserve rounds refilled the magazine to 2, leaving 0 in reserve.
        Assert.Equal(0, first.WeaponAmmo.CurrentAmmoAvailable);

        Tap();
        Tap();
        Assert.Equal(0, first.CurrentAmmoLoaded);
        Tap();  // empty and no reserve: no shot, the no-ammo sign shows
        Assert.True(handle.NoAmmo.activeSelf);
        // Worked: half of the reserve maximum 2 puts 1 round back.
        first.WeaponAmmo.FillAmmo(0.5f);
        Tap(60);  // empty with reserve: the shot reloads instead
        Assert.Equal(1, first.CurrentAmmoLoaded);
        Assert.Equal(0, first.WeaponAmmo.CurrentAmmoAvailable);

        // Artifact bonuses apply to the weapon switched to: damage 20 * (1 + 0.5) = 30 and crit
        // rate 30.
        hero.CharacterArtifact.Damage = 0.5f;
        hero.CharacterArtifact.CriticalRate = 30;
        InputManager.Instance.SwitchWeaponButtonDown();
        EngineHost.Frame();
        Weapon second = handle.CurrentWeapon;
        // The previous weapon is hidden, not destroyed, so it keeps its loaded rounds.
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(5, second.CurrentAmmoLoaded);
        Assert.Equal(30, second.DamageCaused);
        Assert.Equal(30, second.CriticalRate);

        InputManager.Instance.SwitchWeaponButtonDown();
        EngineHost.Frame();
        Assert.Same(first, handle.CurrentWeapon);
        // Switching back finds the first weapon with the 1 round it held.
        Assert.Equal(1, first.CurrentAmmoLoaded);
    }

    [Fact]
    public void DamageOnTouch_CritsAtRate_KnocksBack_SparesOwnSide()
    {
        var hero = Body("Hero", Character.CharacterTypes.Player, Vector3.zero, 9);
        var crit = Body("Crit", Character.CharacterTypes.AI, new Vector3(2, 0, 0), EnemyLayer);
        var plain = Body("Plain", Character.CharacterTypes.AI, new Vector3(0, 2, 0), EnemyLayer);
        var bullet = Make("Bullet", null, typeof(DamageOnTouch)).GetComponent<DamageOnTouch>();
        bullet.Owner = hero.gameObject;
        bullet.DamageCaused = 4;
        // Rate 100 makes this hit critical for certain; rate 0 below makes the next hit plain.
        bullet.CriticalRate = 100;
        bullet.ExtraKnockbackForce = 1.5f;
        Touch(bullet, crit);
        Assert.Equal(20 - 4 * GameConstants.DamageRatio_Critical, crit.GetComponent<Health>().CurrentHealth);
        // Worked: the target at x = 2 is pushed a further 1.5 along +x, away from the bullet, to
        // 3.5.
        Assert.Equal(new Vector3(3.5f, 0, 0), crit.transform.position);

        bullet.CriticalRate = 0;
        Touch(bullet, plain);
        // 20 - 4 = 16 for a plain hit.
        Assert.Equal(16, plain.GetComponent<Health>().CurrentHealth);

        // Now owned by an AI body, the bullet spares the other AI.
        bullet.Owner = plain.gameObject;
        // Waits 40 frames first so the unchanged health below comes from the shared side rather
        // than a recent hit.
        EngineHost.Frames(40);
        Touch(bullet, crit);
        Assert.Equal(20 - 4 * GameConstants.DamageRatio_Critical, crit.GetComponent<Health>().CurrentHealth);
    }
}
