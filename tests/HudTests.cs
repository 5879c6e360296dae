/*
 * Drives the in-run HUD end to end. StartRun builds a scene with managers, two inventories and a
 * hero prefab. It lets LevelManager spawn the hero and open the GameView, then stores the view and
 * the spawned hero in fields that every test reads. Each test changes the game through the hero's
 * Health, pickups, touch buttons or UINotify messages, advances frames with EngineHost, and reads
 * the result back from named children of the view. Row renders the heart grid as text, and Plays
 * counts tween completions so replays can be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The in-run HUD (GameView) that LevelManager opens, fed by the hero's own parts.
public class HudTests : GameTest
{
    /// <summary>
    /// Records the name of every MMGameEvent it hears, in order. It only hears events sent between
    /// MMEventStartListening and MMEventStopListening.
    /// </summary>
    class Probe : MMEventListener<MMGameEvent>
    {
        public List<string> Heard = new List<string>();
        public void OnMMEvent(MMGameEvent e) { Heard.Add(e.EventName); }
    }

    /// <summary>
    /// Set by StartRun and null until then, so every helper below needs StartRun to have run first.
    /// </summary>
    GameView view;
    /// <summary>
    /// The hero that LevelManager spawned, not the prefab built in StartRun, so components read
    /// from it are the live ones.
    /// </summary>
    Character hero;
    /// <summary>
    /// Kept only as data: tests either drop it on the floor as a pickup or add it to the weapon
    /// inventory to get a second weapon.
    /// </summary>
    InventoryWeapon gun2;

    static InventoryWeapon Gun(GameObject prefabs, string id)
    {
        // The weapon object hangs under the inactive Prefabs object, so its components stay
        // dormant until it is instantiated. Ammo 12 and MaxAmmo 36 give the "12/36" ammo label,
        // and the sprite is named after the id so icons can be checked by sprite name.
        var weapon = Make(id, prefabs.transform, typeof(Weapon), typeof(WeaponAmmo)).GetComponent<Weapon>();
        return new InventoryWeapon { ItemID = id, TargetInventoryName = "WeaponInventory", Icon = new Sprite { name = id }, EquippableWeapon = weapon, Ammo = 12, MaxAmmo = 36, FireRate = 0.1f };
    }

    // scene_game: managers, the two inventories, a hero prefab with a gun; LevelManager opens the HUD and spawns the hero.
    void StartRun()
    {
        // InputBlock is static and outlives a test, so it is reset here; otherwise a block left
        // set by another test would swallow the touch input.
        InputManager.InputBlock = false;
        BuildFirstScene();
        Singleton<App>.Get().Start();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>();
        // One clip per Audio_Type_Enum name, so Played can find a sound by its clip name.
        new GameObject("SoundManager").AddComponent<SoundManager>().AudioTypeClips =
            Enum.GetNames(typeof(Audio_Type_Enum)).Select(n => new AudioClip { name = n, length = 1f }).ToArray();
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        new GameObject("MainInventory").AddComponent<Inventory>();
        // Two slots: one for the equipped weapon and one for the second weapon that the secgun
        // button shows.
        new GameObject("WeaponInventory").AddComponent<Inventory>().Content = new InventoryItem[2];
        var prefabs = new GameObject("Prefabs");
        // Deactivated before anything is added under it, so the hero and gun prefabs stay dormant
        // until LevelManager instantiates them.
        prefabs.SetActive(false);
        gun2 = Gun(prefabs, "gun2");
        var h = Make("Hero", prefabs.transform, typeof(BoxCollider2D), typeof(Character), typeof(Health), typeof(CharacterHandleWeapon),
            typeof(CharacterInventory), typeof(CharacterDash2D), typeof(CharacterArtifact)).GetComponent<Character>();
        h.CharacterType = Character.CharacterTypes.Player;
        h.Data = new CharacterData { Icon = new Sprite { name = "hero" } };
        // Six points of health draw as three full hearts of two halves each, which Row reads as
        // "11 11 11".
        h.GetComponent<Health>().MaximumHealth = 6;
        h.GetComponent<CharacterInventory>().AutoEquipWeaponOnStart = Gun(prefabs, "gun1");
        var level = new GameObject("LevelManager");
        level.AddComponent<BoxCollider>();
        level.AddComponent<LevelManager>().PlayerPrefabs = new[] { h };
        // Three frames let LevelManager start, spawn the hero, equip gun1 and open the HUD.
        EngineHost.Frames(3);
        view = UnityEngine.Object.FindObjectOfType<GameView>();
        hero = LevelManager.Instance.Players[0];
    }

    /// <summary>
    /// Paths are relative to the view root, and a missing path throws.
    /// </summary>
    T Get<T>(string path) => view.transform.Find(path).GetComponent<T>();
    string Text(string path) => Get<Text>(path).text;
    bool Active(string path) => view.transform.Find(path).gameObject.activeSelf;
    /// <summary>
    /// True if any AudioSource in the scene holds the clip named after the sound, so a sound is
    /// still found after it has played, as long as its source exists.
    /// </summary>
    static bool Played(Audio_Type_Enum sound) => UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.clip.name == sound.ToString());
    static void Send(UIEvent e, params object[] data) => Singleton<UINotify>.Get().SendNotification(e, data);
    /// <summary>
    /// The hero's BoxCollider2D, passed to pickup triggers as the body that touched them.
    /// </summary>
    Collider2D Body => hero.GetComponent<Collider2D>();

    // The heart row in sibling order, e.g. "11 10 00 A": the halves of each heart, then an A per armor icon.
    string Row()
    {
        Transform grid = view.transform.Find("topleft/hp/hpgrid");
        // A child without HpView is an armor icon. Each half of a heart reads "1" when hpicon1 or
        // hpicon2 is active, so a heart with half its health left reads "10".
        return string.Join(" ", Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Select(t => t.GetComponent<HpView>() == null ? "A"
            : (t.Find("hpicon/hpicon1").gameObject.activeSelf ? "1" : "0") + (t.Find("hpicon/hpicon2").gameObject.activeSelf ? "1" : "0")));
    }

    // Counts the ends of a screen tween.
    Func<int> Plays(string path)
    {
        int n = 0;
        var tween = Get<DOTweenAnimation>(path);
        // DOTweenAnimation only invokes onComplete when hasOnComplete is set.
        tween.hasOnComplete = true;
        tween.onComplete.AddListener(() => n++);
        // The closure reads the live count, so call it only after the frames the tween needs.
        return () => n;
    }

    /// <summary>
    /// Traced from six health: 3 damage leaves 3 points, shown as "11 10 00". Two armor add two A
    /// icons. Two more maximum health add an empty heart. The next 1 damage is taken by one armor,
    /// not by health. One more maximum health adds an odd fifth heart, drawn "01".
    /// </summary>
    [Fact]
    public void HeartsAndArmorFollowTheHerosHealth()
    {
        StartRun();
        Health health = hero.GetComponent<Health>();
        Assert.Equal("11 11 11", Row());
        health.Damage(3, null, 0f, 0f);
        Assert.Equal("11 10 00", Row());
        health.GetArmor(2, null);
        Assert.Equal("11 10 00 A A", Row());
        health.AddMaximumHealth(2);
        Assert.Equal("11 10 00 00 A A", Row());
        health.Damage(1, null, 0f, 0f);
        Assert.Equal("11 10 00 00 A", Row());
        health.AddMaximumHealth(1);
        Assert.Equal("11 10 00 00 01 A", Row());
    }

    /// <summary>
    /// A health update with nothing changed must not add a second armor icon, and healing at full
    /// health leaves the hearts full.
    /// </summary>
    [Fact]
    public void AnUnchangedHealthUpdateAddsNoIcon()
    {
        StartRun();
        Health health = hero.GetComponent<Health>();
        health.GetArmor(1, null);
        health.UpdateHealthBar();
        health.GetHealth(2, null);
        Assert.Equal("11 11 11 A", Row());
    }

    [Fact]
    public void CountersAmmoAndWeaponsFollowPickups()
    {
        StartRun();
        // Starting counts: no coins, no keys, and gun1 at 12 of 36 rounds.
        Assert.Equal(new[] { "0", "x0", "12/36" }, new[] { Text("topright/coin/coinvalue"), Text("topright/key/value"), Text("bottomright/ammo/ammovalue") });
        Assert.Equal("gun1", Get<Image>("bottomright/shoot/shootgunicon").sprite.name);
        // The second-weapon slot stays hidden while the weapon inventory holds only gun1.
        Assert.False(Active("bottomright/secgun"));

        PickableItem coin = new GameObject("Coin").AddComponent<Coin>(), key = new GameObject("Key").AddComponent<PickableItem>();
        coin.gameObject.AddComponent<InventoryPickableItem>().Item = Resources.Load<InventoryItem>("Data/data_item_coin");
        key.gameObject.AddComponent<InventoryPickableItem>().Item = Resources.Load<InventoryItem>("Data/data_item_key");
        var gun = new GameObject("Gun").AddComponent<PickableWeapon>();
        gun.gameObject.AddComponent<InventoryPickableItem>().Item = gun2;
        // One frame before touching the pickups lets their Start methods run.
        EngineHost.Frame();
        coin.OnTriggerEnter2D(Body);
        key.OnTriggerEnter2D(Body);
        // The counters refresh on the next frame, not inside the trigger call.
        EngineHost.Frame();
        Assert.Equal(new[] { "1", "x1" }, new[] { Text("topright/coin/coinvalue"), Text("topright/key/value") });

        // A weapon on the floor swaps the shoot button for the pick-up button; picking it shows the second weapon.
        gun.OnTriggerEnter2D(Body);
        Assert.True(Active("bottomright/pickup") && !Active("bottomright/shoot"));
        // Clicking pick-up plays the click sound at once; the picked weapon appears only on the
        // next frame.
        PointerInput.Click(view.transform.Find("bottomright/pickup").gameObject);
        Assert.True(Played(Audio_Type_Enum.Audio_Type_UI_Click));
        EngineHost.Frame();
        Assert.True(Active("bottomright/secgun"));
        Assert.Equal("gun2", Get<Image>("bottomright/secgun/secgunicon").sprite.name);
        // The second weapon shows its total rounds: 12 loaded plus 36 spare makes 48.
        Assert.Equal("48", Text("bottomright/secgun/secgunammovalue"));
        // Leaving the weapon's trigger brings the shoot button back.
        gun.OnTriggerExit2D(Body);
        Assert.True(!Active("bottomright/pickup") && Active("bottomright/shoot"));
    }

    [Fact]
    public void TouchButtonsReachTheHerosWeaponAndDash()
    {
        StartRun();
        GameObject shoot = view.transform.Find("bottomright/shoot").gameObject;
        // Holding shoot fires repeatedly: one shot after two frames, then at least two more within
        // the next 30 frames.
        PointerInput.Down(shoot);
        EngineHost.Frames(2);
        Assert.Equal("11/36", Text("bottomright/ammo/ammovalue"));
        EngineHost.Frames(30);
        int held = int.Parse(Text("bottomright/ammo/ammovalue").Split('/')[0]);
        Assert.True(held < 10, "held fire shot " + (12 - held));
        // After release no more rounds are spent, so the count stays where it was.
        PointerInput.Up(shoot);
        EngineHost.Frames(30);
        Assert.Equal(held + "/36", Text("bottomright/ammo/ammovalue"));

        // While InputBlock is set, the held button fires nothing.
        InputManager.InputBlock = true;
        PointerInput.Down(shoot);
        EngineHost.Frames(10);
        PointerInput.Up(shoot);
        InputManager.InputBlock = false;
        Assert.Equal(held + "/36", Text("bottomright/ammo/ammovalue"));

        PointerInput.Click(view.transform.Find("bottomright/melee").gameObject);
        // Melee only sets the button's state, which is read back from InputManager.
        Assert.Equal(InputManager.ButtonStates.ButtonDown, InputManager.Instance.MeleeButton.State);

        // Dash: the button greys out, the hero moves where the stick points, the mask refills over the cooldown.
        Button dodge = Get<Button>("bottomright/dodge");
        // The dash direction comes from the movement stick, so it is set before the click.
        InputManager.Instance.SetMovement(Vector2.up);
        PointerInput.Click(dodge.gameObject);
        EngineHost.Frame();
        Assert.False(dodge.interactable || Active("bottomright/dodge/dodgeicon_enable"));
        // Right after the dash, the cooldown mask starts near empty and fills over the cooldown.
        Assert.InRange(Get<Image>("bottomright/dodge/dodgemask").fillAmount, 0.001f, 0.1f);
        EngineHost.Frames(30);
        // The dash moved the hero 3 units up from the origin.
        Assert.Equal(3f, hero.transform.position.y, 3);
        // A click during the cooldown does nothing: the position stays at 3, and the button comes
        // back with a full mask.
        PointerInput.Click(dodge.gameObject);
        EngineHost.Frames(40);
        Assert.True(dodge.interactable && Active("bottomright/dodge/dodgeicon_enable"));
        Assert.Equal(1f, Get<Image>("bottomright/dodge/dodgemask").fillAmount);
        Assert.Equal(3f, hero.transform.position.y, 3);

        // Switch weapon: the second weapon becomes the first.
        hero.CharacterInventory.WeaponInventory.AddItem(gun2, 1);
        // The new weapon reaches the secgun slot on the next frame.
        EngineHost.Frame();
        PointerInput.Click(view.transform.Find("bottomright/secgun").gameObject);
        Assert.True(Played(Audio_Type_Enum.Audio_Type_UI_SwitchWeapon));
        EngineHost.Frame();
        Assert.Equal("gun2", Get<Image>("bottomright/shoot/shootgunicon").sprite.name);
        Assert.Equal("gun1", Get<Image>("bottomright/secgun/secgunicon").sprite.name);
        // After the swap, gun1 is the second weapon and shows its loaded rounds plus 36 spare,
        // while gun2 is equipped at 12/36.
        Assert.Equal((held + 36).ToString(), Text("bottomright/secgun/secgunammovalue"));
        Assert.Equal("12/36", Text("bottomright/ammo/ammovalue"));
    }

    [Fact]
    public void BossBarShowsTheBossHealthAndHidesAfterZero()
    {
        StartRun();
        var boss = new GameObject("Boss");
        boss.SetActive(false);
        boss.AddComponent<Character>().Data = new EnemyData { Name = "Slime King" };
        Health health = boss.AddComponent<Health>();
        health.MaximumHealth = health.InitialHealth = 200;
        LevelManager.Instance.Boss = boss.GetComponent<Character>();
        boss.SetActive(true);
        // The boss bar stays hidden until one frame after the boss activates.
        Assert.False(Active("top/bosshp"));
        EngineHost.Frame();
        Assert.True(Active("top/bosshp"));
        Assert.Equal(new[] { "Slime King", "200/200" }, new[] { Text("top/bosshp/bossname"), Text("top/bosshp/bosshpvalue") });

        health.Damage(50, hero.gameObject, 0f, 0f);
        // Taking 50 of 200 leaves 150/200, which is 0.75, and the main slider is set at once.
        Assert.Equal(0.75f, Get<Slider>("top/bosshp/bosshpslider").value);
        Assert.Equal("150/200", Text("top/bosshp/bosshpvalue"));
        EngineHost.Frame();
        // The temporary slider lags behind: it is still above 0.75 after one frame and settles on
        // it within 60 frames.
        Assert.InRange(Get<Slider>("top/bosshp/bosstemphpslider").value, 0.76f, 0.999f);
        EngineHost.Frames(60);
        Assert.Equal(0.75f, Get<Slider>("top/bosshp/bosstemphpslider").value, 2);

        // A zero update keeps the bar up past 24 frames and hides it before 32.
        Send(UIEvent.UpdateBossHp, 0);
        EngineHost.Frames(24);
        Assert.True(Active("top/bosshp"));
        EngineHost.Frames(8);
        Assert.False(Active("top/bosshp"));
    }

    [Fact]
    public void ScreenEffectsReplayAndClearTweensUnlockTheDoors()
    {
        StartRun();
        // The hurt tween is counted twice because the second hit, 30 frames after the first,
        // replays it.
        Func<int> hurts = Plays("screenfx/hurt"), pickhps = Plays("screenfx/pickhp"), pickshields = Plays("screenfx/pickshield");
        hero.GetComponent<Health>().Damage(1, null, 0f, 0f);
        EngineHost.Frames(30);
        hero.GetComponent<Health>().Damage(1, null, 0f, 0f);
        // The hurt hero pulls in the aid by himself; the armor is touched.
        new GameObject("Aid").AddComponent<Aid>().HealthBonus = 2;
        var armor = new GameObject("Armor").AddComponent<Armor>();
        armor.ArmorBonus = 1;
        // One frame lets the aid and the armor start; the aid needs no trigger call.
        EngineHost.Frame();
        armor.OnTriggerEnter2D(Body);
        EngineHost.Frames(30);
        Assert.Equal(new[] { 2, 1, 1 }, new[] { hurts(), pickhps(), pickshields() });

        var probe = new Probe();
        probe.MMEventStartListening<MMGameEvent>();
        // With the counter at 1, no reward screen opens and the counter is left at 1.
        GameManager.Instance.ArtifactRewardCounter = 1;
        Send(UIEvent.PlayRoomClearFx);
        EngineHost.Frames(50);
        // No UnlockDoors arrives within 50 frames of the room-clear effect.
        Assert.Empty(probe.Heard);
        EngineHost.Frames(20);
        Send(UIEvent.PlaySceneClearFx);
        EngineHost.Frames(100);
        // Each clear effect sends one UnlockDoors when it ends, so the room clear and the scene
        // clear give two.
        Assert.Equal(new[] { "UnlockDoors", "UnlockDoors" }, probe.Heard);
        Assert.Equal(1, GameManager.Instance.ArtifactRewardCounter);
        probe.MMEventStopListening<MMGameEvent>();

        // The second cleared room hands out a relic.
        GameManager.Instance.ArtifactRewardCounter = 2;
        // With the counter at 2, the room clear opens ArtifactRewardView and sets the counter back
        // to 0.
        Send(UIEvent.PlayRoomClearFx);
        EngineHost.Frames(70);
        Assert.Equal(0, GameManager.Instance.ArtifactRewardCounter);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ArtifactRewardView>());
    }

    [Fact]
    public void MiniMapShowsTheAreaAndTheProgressSlidesAfterTheOpening()
    {
        StartRun();
        var rooms = new List<Vector2Int> { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(1, 1) };
        Send(UIEvent.GenerateMiniMap, 0, 2, 4, rooms, new List<Vector2Int> { new Vector2Int(0, 1), new Vector2Int(1, 2) }, 0);
        // The area name is read from index 0 of Game_Scene_Name.
        Assert.Equal(GameConstants.Game_Scene_Name[0], Text("opening/areaname"));
        // The same level label is written to the opening, the minimap and the level-finish panel.
        Assert.Equal(new[] { "2-1", "2-1", "2-1" }, new[] { Text("opening/level"), Text("topright/minimap/mapmask/level"), Text("levelfinish/scale/level") });
        Assert.True(Active("opening/progress/bossroot/boss1/boss_dead") && Active("opening/progress/bossroot/boss2/boss_alive"));
        // The progress marker uses the hero's Data icon, which StartRun named "hero".
        Assert.Equal("hero", Get<Image>("opening/progress/characterroot/character").sprite.name);
        Transform maps = view.transform.Find("topright/minimap/mapmask/maps");
        // The map children are compared in sibling order; only the first and the fourth are shown.
        Assert.Equal(new[] { true, false, false, true, false }, Enumerable.Range(0, maps.childCount).Select(i => maps.GetChild(i).gameObject.activeSelf));

        // The opening tween started with the HUD; the bar waits for its end, then slides from 2/14 to 3/14.
        Slider progress = Get<Slider>("opening/progress/slider");
        // For 60 frames the bar holds at 2/14 while the opening tween runs.
        EngineHost.Frames(60);
        Assert.Equal(2 / 14f, progress.value);
        EngineHost.Frames(200);
        // Over the next 200 frames it slides to 3/14.
        Assert.Equal(3 / 14f, progress.value, 3);
    }

    [Fact]
    public void BossIntroPausesAndTheNameTweenEndsIt()
    {
        StartRun();
        // Argument 1 selects the second base, boss and name, whose child names are numbered from
        // 1.
        Send(UIEvent.BossShowingUp, 1);
        Assert.True(Played(Audio_Type_Enum.Audio_Type_UI_Boss_Showup));
        Assert.True(Active("bossshowup") && Active("bossshowup/bases/base2") && Active("bossshowup/bosses/boss2") && Active("bossshowup/names/name2"));
        Assert.False(Active("bossshowup/names/name1"));
        // The intro pauses the game at once by setting the time scale to zero.
        Assert.Equal(0f, Time.timeScale);
        // The intro still advances while the time scale is zero. The panel hides between 110 and
        // 130 frames, and the time scale returns to 1.
        EngineHost.Frames(110);
        Assert.True(Active("bossshowup"));
        EngineHost.Frames(20);
        Assert.False(Active("bossshowup"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseButtonPausesAndTheHudObeysUINotify()
    {
        StartRun();
        // The pause button opens PauseView and pauses the game through GameManager.
        PointerInput.Click(view.transform.Find("topright/pause").gameObject);
        Assert.True(Played(Audio_Type_Enum.Audio_Type_UI_Click));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PauseView>());
        Assert.True(GameManager.Instance.Paused && Time.timeScale == 0f);

        Send(UIEvent.HideView);
        // HideView only disables the Canvas; the object itself stays active.
        Assert.False(view.GetComponent<Canvas>().enabled);
        Send(UIEvent.ShowView);
        Assert.True(view.GetComponent<Canvas>().enabled);
        Send(UIEvent.CloseView);
        // CloseView deactivates the whole view.
        Assert.False(view.gameObject.activeInHierarchy);
    }
}
