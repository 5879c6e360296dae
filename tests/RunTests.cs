/*
 * Drives whole runs through the game's own scenes, which are rebuilt in code: Launch registers
 * builders for scene_colony and scene_game with EngineHost, NewRun walks the colony portal and its
 * confirm dialog, and EnterFloor waits out the loading screen and starts the floor's LevelManager
 * by hand. State passes between floors through ES3 keys and the inventory files under DataPath, so
 * each test checks both the live objects and what was saved. The fields are rewritten each time a
 * scene builder runs, which is how EnterFloor tells a fresh floor from the previous one. Die and
 * RunUntil step frames until a screen appears.
 */
using System.IO;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

// A run from start to end: portal, floor progress and the hero's saved state, pause, death, respawn, defeat and victory.
public class RunTests : GameTest
{
    /// <summary>
    /// Shared by every floor build, so each scene_game's hero prefab carries the same name the
    /// pause screen shows.
    /// </summary>
    CharacterData heroData;
    GameObject colonyHero;
    /// <summary>
    /// Set by the colony builder and, when floorPortal is true, replaced by the floor builder;
    /// Enter always touches whichever was built last.
    /// </summary>
    Portal portal;
    /// <summary>
    /// Set before Launch or NewRun; only then does each scene_game get a portal to the next floor.
    /// </summary>
    bool floorPortal;
    /// <summary>
    /// Replaced on every scene_game build; EnterFloor compares it with the previous object to know
    /// the new floor exists.
    /// </summary>
    GameObject level;

    // First launch (defaults, UI root), then the colony; scene_game and scene_colony are built like their scene files.
    void Launch()
    {
        BuildFirstScene();
        Singleton<App>.Get().Start();
        heroData = new CharacterData { Name = "Hero" };
        EngineHost.AddScene("scene_colony", () =>
        {
            portal = new GameObject("Portal").AddComponent<Portal>();
            // The colony portal clears run data on entry, which the portal test checks before the
            // confirm.
            portal.NeedResetGameData = true;
            colonyHero = new GameObject("ColonyHero");
            colonyHero.AddComponent<Character>().CharacterType = Character.CharacterTypes.Player;
            colonyHero.AddComponent<BoxCollider2D>();
        });
        EngineHost.AddScene("scene_game", BuildFloor);
        SceneManager.LoadScene("scene_colony");
        // One frame after the load lets the colony builder run and its objects start.
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds scene_game: inventories, camera, pool and tilemap manager first, then the hero prefab
    /// and the LevelManager under inactive parents, so nothing initializes until EnterFloor
    /// activates the level.
    /// </summary>
    void BuildFloor()
    {
        new GameObject("MainInventory").AddComponent<Inventory>();
        // Two weapon slots, matching the two weapons the save test adds and reads back by index.
        new GameObject("WeaponInventory").AddComponent<Inventory>().Content = new InventoryItem[2];
        new GameObject("CameraController").AddComponent<CinemachineCameraController>();
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        TilemapManager tilemapManager = new GameObject("TilemapManager").AddComponent<TilemapManager>();
        tilemapManager.wallsShadowTilemap = new GameObject("WallsShadow").AddComponent<Tilemap>();
        tilemapManager.LevelCountPerScene = 5;
        if (floorPortal)
        {
            portal = new GameObject("Portal").AddComponent<Portal>();
        }

        level = new GameObject("Level");
        // Kept inactive so LevelManager cannot start and spawn the hero before EnterFloor has
        // muted the TilemapManager.
        level.SetActive(false);
        GameObject prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the hero prefab itself from running; LevelManager spawns a
        // copy.
        prefabs.SetActive(false);
        GameObject hero = new GameObject("Hero");
        hero.transform.SetParent(prefabs.transform);
        Character character = hero.AddComponent<Character>();
        character.CharacterType = Character.CharacterTypes.Player;
        character.Data = heroData;
        Health health = hero.AddComponent<Health>();
        // 8 health and 4 armor are the base values the colony upgrades add to, e.g. 8 + 2 extra
        // health = 10.
        health.InitialHealth = health.MaximumHealth = 8;
        health.InitialArmor = health.MaximumArmor = 4;
        hero.AddComponent<CharacterInventory>();
        hero.AddComponent<CharacterPause>();
        hero.AddComponent<BoxCollider2D>();
        GameObject levelManager = new GameObject("LevelManager");
        levelManager.transform.SetParent(level.transform);
        levelManager.AddComponent<BoxCollider>();
        levelManager.AddComponent<LevelManager>().PlayerPrefabs = new[] { character };
    }

    // Runs the loading screen until scene_game is up. No map is generated: the TilemapManager
    // sits out LevelManager's GenerateMap and takes the saved level as its Initialization would.
    Character EnterFloor()
    {
        GameObject lastLevel = level;
        // Both checks are needed: when scene_game reloads over scene_game the name is already
        // true, so only the new level object shows that BuildFloor ran again.
        RunUntil(() => SceneManager.GetActiveScene().name == "scene_game" && level != lastLevel);
        TilemapManager tilemapManager = TilemapManager.Instance;
        // Muted only while the level starts, so the game event that would generate a map goes
        // unheard; listening resumes right after.
        tilemapManager.MMEventStopListening<MMGameEvent>();
        level.SetActive(true);
        // Two frames let LevelManager initialize and spawn the player before the level numbers are
        // set.
        EngineHost.Frames(2);
        tilemapManager.MMEventStartListening<MMGameEvent>();
        // Both counters take the saved level, so a new run reads 1 and the portal test's second
        // floor reads 2.
        tilemapManager.CurrentLevel = tilemapManager.CurrentTotalLevel = ES3.Load<int>(Datas.CurrentLevel);
        // Index 0 is the hero spawned from the prefab, not the prefab itself.
        return LevelManager.Instance.Players[0];
    }

    // A new run straight onto the first floor, through the colony portal.
    Character NewRun()
    {
        Launch();
        Enter(colonyHero.transform);
        // The portal opens a confirm dialog; the run starts only on its confirm button.
        Click(Open<SubView>(), "btns/confirmbtn");
        return EnterFloor();
    }

    static void RunUntil(System.Func<bool> done)
    {
        // Capped at 1000 frames so a condition that never comes true fails the assert below
        // instead of hanging.
        for (int i = 0; i < 1000 && !done(); i++)
            EngineHost.Frame();
        Assert.True(done());
    }

    void Enter(Component who) => Touch(portal, who);

    static T Open<T>() where T : BaseView => Object.FindObjectOfType<T>();
    /// <summary>
    /// Finds a child at an exact path under the view and returns its component.
    /// </summary>
    static T Part<T>(BaseView view, string path) => Nova.Util.GetObjectExactMatch(view.gameObject, path).GetComponent<T>();
    static ArtifactData Relic(string id) => new ArtifactData { ItemID = id };
    static InventoryWeapon Weapon(string name, int damage) => new InventoryWeapon { name = name, ItemName = name, Damage = damage };

    // The hero dies and the death screen's delay runs out.
    static RespawnView Die(Character hero, GameObject killer)
    {
        // 100 damage is far beyond the hero's 8 health plus 4 armor, so one hit kills.
        hero.CharacterHealth.Damage(100, killer, 0f, 0f);
        EngineHost.Frame();
        Assert.True(GameManager.IsDying);
        // Right after death the respawn screen is not up yet; the 60 frames below are its delay.
        Assert.Null(Open<RespawnView>());
        EngineHost.Frames(60);
        return Open<RespawnView>();
    }

    [Fact]
    public void PortalStartsANewRunFromTheColonyThenGoesOnFloorByFloor()
    {
        floorPortal = true;
        Launch();
        // Left over from an earlier run: the new run must drop level 7 and the saved maximum
        // health 3, yet keep extra health 2 and extra armor 1.
        ES3.Save(Datas.CurrentLevel, 7);
        ES3.Save(Datas.MaximumHealth, 3);
        ES3.Save(Datas.ExtraHealth, 2);
        ES3.Save(Datas.ExtraArmor, 1);
        // Writes a saved weapon inventory so the directory exists and its removal on entry can be
        // seen.
        MMSaveLoadManager.Save(new Inventory.SerializedInventory(), "WeaponInventory.inventory", "Inventory");
        GameManager.Instance.PassRoomCount = 5;

        Enter(colonyHero.transform);
        // Wiped on entry, before the confirm.
        Assert.False(Directory.Exists(Path.Combine(DataPath, "MMData", "Inventory")));
        Assert.Equal(0, GameManager.Instance.PassRoomCount);
        SubView ask = Open<SubView>();
        Assert.Equal("开始挑战", Label(ask, "title"));
        Click(ask, "btns/confirmbtn");
        Assert.True(GameManager.IsGaming);
        Character hero = EnterFloor();
        // The saved level 7 went back to the first floor.
        Assert.Equal(1, ES3.Load<int>(Datas.CurrentLevel));
        // -1: the hero's own values plus the colony upgrades.
        Assert.Equal(10, hero.CharacterHealth.MaximumHealth);
        // Worked: health 8 + ExtraHealth 2 = 10, armor 4 + ExtraArmor 1 = 5; the stale
        // MaximumHealth 3 has no effect.
        Assert.Equal(10, hero.CharacterHealth.CurrentHealth);
        Assert.Equal(5, hero.CharacterHealth.CurrentArmor);
        // A new run starts with 120 coins on the HUD.
        Assert.Equal("120", Label(Open<GameView>(), "topright/coin/coinvalue"));
        // Spends 20 so the next floor must show the remaining 100.
        hero.CharacterInventory.MainInventory.UseItem("coin", 20);

        GameManager.Instance.ArtifactRewardCounter = 2;
        // The floor portal is touched by the spawned hero, not the colony one.
        Enter(hero);
        ask = Open<SubView>();
        Assert.Equal("进入传送门", Label(ask, "title"));
        Click(ask, "btns/confirmbtn");
        Assert.Equal(0, GameManager.Instance.ArtifactRewardCounter);
        EnterFloor();
        // The first floor was level 1, so one portal trip makes it 2.
        Assert.Equal(2, TilemapManager.Instance.CurrentLevel);
        // The next floor keeps the coins left.
        Assert.Equal("100", Label(Open<GameView>(), "topright/coin/coinvalue"));
    }

    [Fact]
    public void SaveAdvancesTheFloorAndTheNextFloorGivesTheHeroHisStateBack()
    {
        Character hero = NewRun();
        // Puts the run on level 5 both on disk and in the TilemapManager, which the save then
        // advances.
        ES3.Save(Datas.CurrentLevel, 5);
        TilemapManager.Instance.CurrentLevel = 5;
        // Worked: 7 damage takes all 4 armor, then 3 health, leaving health 5 of 8 and armor 0,
        // the values saved below.
        hero.CharacterHealth.Damage(7, null, 0f, 0f);
        hero.CharacterInventory.WeaponInventory.AddItem(Resources.Load<InventoryWeapon>("Data/data_weapon_02_01"), 1);
        hero.CharacterInventory.WeaponInventory.AddItem(Resources.Load<InventoryWeapon>("Data/data_weapon_02_03"), 1);
        // One frame lets the inventory take in the added weapons before the switch.
        EngineHost.Frame();
        // Moves from slot 0 to slot 1, saved as WeaponIndex 1.
        hero.CharacterInventory.SwitchWeapon();
        ArtifactManager.Instance.Content.Add(Relic("9"));

        MMGameEvent.Trigger("Save");

        // Level 5 becomes 6; the saved world 2 goes with level 6 under the five levels per scene
        // that BuildFloor sets.
        Assert.Equal(6, ES3.Load<int>(Datas.CurrentLevel));
        Assert.Equal(2, ES3.Load<int>(Datas.CurrentWorld));
        Assert.Equal(5, ES3.Load<int>(Datas.CurrentHealth));
        Assert.Equal(0, ES3.Load<int>(Datas.CurrentArmor));
        Assert.Equal(new[] { 9 }, ES3.Load<int[]>(Datas.ArtifactList));
        Assert.Equal(1, ES3.Load<int>(Datas.WeaponIndex));

        // Reloads scene_game through the loading screen, as moving to the next floor does.
        Singleton<LoadingManager>.Get().LoadLoadingScene("scene_game");
        hero = EnterFloor();

        // The freshly spawned hero takes back the saved health and armor instead of the prefab's 8
        // and 4.
        Assert.Equal(5, hero.CharacterHealth.CurrentHealth);
        Assert.Equal(8, hero.CharacterHealth.MaximumHealth);
        Assert.Equal(0, hero.CharacterHealth.CurrentArmor);
        Assert.Equal(1, hero.CharacterInventory.CurrentWeaponSlot);
        Assert.Equal("data_weapon_02_03", hero.CharacterInventory.WeaponInventory.Content[1].name);
    }

    [Fact]
    public void PauseShowsHeroWeaponsAndSettingsWhichAreSavedAndReadAtTheNextStart()
    {
        Character hero = NewRun();
        // Two weapons with different damage, so selecting another slot on the pause screen changes
        // the value shown.
        hero.CharacterInventory.WeaponInventory.AddItem(Weapon("gun", 7), 1);
        hero.CharacterInventory.WeaponInventory.AddItem(Weapon("rifle", 12), 1);

        Click(Open<GameView>(), "topright/pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Character.CharacterConditions.Paused, hero.ConditionState);
        PauseView pause = Open<PauseView>();
        // The name comes from heroData, set in Launch.
        Assert.Equal("Hero", Label(pause, "charactername"));
        Assert.Equal("7", Label(pause, "grid/damage/value"));
        // Selects the second slot, showing the rifle's 12.
        Click(pause, "base2");
        Assert.Equal("12", Label(pause, "grid/damage/value"));

        Click(pause, "topright/aimassistbtn");
        Click(pause, "topright/bloombtn");
        Click(pause, "topright/sfxbtn");
        // The sfx button alone turned both music and sound effects off, as the asserts show.
        Assert.False(CinemachineCameraController.Get().BloomOn);
        Assert.False(SoundManager.Instance.Settings.MusicOn);
        Assert.False(SoundManager.Instance.Settings.SfxOn);

        Click(pause, "bottomright/restorebtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Character.CharacterConditions.Normal, hero.ConditionState);

        // Pausing twice toggles back.
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Pause);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Pause);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.Instance.Paused);
        Assert.Equal(Character.CharacterConditions.Normal, hero.ConditionState);

        // The next start reads the saved settings back.
        CinemachineCameraController.Get().SetBloom(true);
        // Destroying both managers makes fresh instances that read the settings again.
        Object.Destroy(GameManager.Instance.gameObject);
        Object.Destroy(SoundManager.Instance.gameObject);
        EngineHost.Frame();
        // On the first frame the new instances still hold defaults; the saved settings apply one
        // frame later.
        Assert.True(GameManager.Instance.Settings.AimAssist && SoundManager.Instance.Settings.MusicOn);
        EngineHost.Frame();
        Assert.False(GameManager.Instance.Settings.AimAssist);
        Assert.False(GameManager.Instance.Settings.Bloom);
        Assert.False(CinemachineCameraController.Get().BloomOn);
        Assert.False(SoundManager.Instance.Settings.MusicOn);

        // Abandon asks, then ends the run on the end-of-run screen.
        Click(Open<GameView>(), "topright/pause");
        // Exit does not end the run directly; it asks first.
        Click(Open<PauseView>(), "bottomleft/exitbtn");
        SubView ask = Open<SubView>();
        Assert.Equal("放弃挑战", Label(ask, "title"));
        Click(ask, "btns/confirmbtn");
        Assert.True(GameManager.IsDying);
        // The end-of-run screen is a DefeatView built from the victory panel prefab.
        Assert.Equal("prefab_ui_victorypanel", Open<DefeatView>().name);
    }

    [Fact]
    public void DeathHidesTheHudAndRespawnCostsEssenceOrAnAdWhileCancelShowsTheKiller()
    {
        Character hero = NewRun();
        GameView hud = Open<GameView>();
        GameObject slime = new GameObject("Slime");
        // The killer carries enemy data whose name the defeat screen shows.
        slime.AddComponent<Character>().Data = new EnemyData { Name = "Slime" };
        // Below the respawn price: 500 pays for it further down, 400 does not.
        ES3.Save(Datas.SpaceEssence, 400);

        RespawnView respawn = Die(hero, slime);
        // Death hides the HUD canvas until a respawn.
        Assert.False(hud.GetComponent<Canvas>().enabled);
        // 400 SpaceEssence is not enough.
        Assert.False(Part<Button>(respawn, "bottom/respawnbtn").interactable);
        Click(respawn, "bottom/respawnbtn");
        // The disabled button charged nothing and the hero stays dead.
        Assert.Equal(400, ES3.Load<int>(Datas.SpaceEssence));
        Assert.True(hero.CharacterHealth.Dead);

        // The ad respawns only once it has been watched.
        Click(respawn, "bottom/adrespawnbtn");
        Assert.True(hero.CharacterHealth.Dead);
        // The reward callback is what respawns the hero, with full health 8 and the HUD back.
        AdManager.Get().OnAdPlayed();
        Assert.Equal(2, GameManager.Instance.AdRespawnTimes);
        Assert.False(hero.CharacterHealth.Dead);
        Assert.Equal(8, hero.CharacterHealth.CurrentHealth);
        Assert.False(GameManager.IsDying);
        Assert.True(hud.GetComponent<Canvas>().enabled);

        // No ad respawn left: its button is gone; 500 SpaceEssence pays.
        GameManager.Instance.AdRespawnTimes = 0;
        ES3.Save(Datas.SpaceEssence, 500);
        respawn = Die(hero, slime);
        // Zero ad respawns left hides the ad button on this death.
        Assert.False(Part<Button>(respawn, "bottom/adrespawnbtn").gameObject.activeSelf);
        Click(respawn, "bottom/respawnbtn");
        // Worked: 500 minus the 500 price leaves 0.
        Assert.Equal(0, ES3.Load<int>(Datas.SpaceEssence));
        Assert.Equal(8, hero.CharacterHealth.CurrentHealth);

        // Cancel gives up the respawn and opens the defeat screen naming the killer.
        Click(Die(hero, slime), "bottom/cancelbtn");
        Assert.Equal("Slime", Label(Open<DefeatView>(), "main/enemy/name"));
    }

    [Fact]
    public void DefeatPaysTheTallyAtOnceCountsItUpAndTheAdDoublesItOnce()
    {
        Character hero = NewRun();
        ES3.Save(Datas.SpaceEssence, 100);
        GameManager.Instance.PassRoomCount = 5;
        GameManager.Instance.DefeatBossCount = 1;
        ArtifactManager.Instance.Content.Add(Relic("9"));
        ArtifactManager.Instance.Content.Add(Relic("23"));

        // No killer is passed, so the defeat screen shows its fixed label for a death with no
        // enemy.
        Click(Die(hero, null), "bottom/cancelbtn");
        DefeatView defeat = Open<DefeatView>();
        Assert.Equal("陷阱", Label(defeat, "main/enemy/name"));
        // What the defeat paid at once, before any counting on screen.
        int paid = ES3.Load<int>(Datas.SpaceEssence) - 100;
        // Worked: the bounds scale the five rooms and two relics set above, plus one middle term:
        // 5*68+12+2*6 = 364 up to 5*98+18+2*9 = 526.
        Assert.InRange(paid, 5 * 68 + 12 + 2 * 6, 5 * 98 + 18 + 2 * 9);
        // The total label starts at the old balance and counts up.
        Assert.Equal("100", Label(defeat, "main/score/total/score"));

        GameObject ad = Part<Button>(defeat, "btns/ad").gameObject;
        // The ad button appears only once the count-up has finished, so waiting for it waits for
        // the tally.
        RunUntil(() => ad.activeSelf);
        Assert.Equal("5", Label(defeat, "main/score/room/value"));
        Assert.Equal((100 + paid).ToString(), Label(defeat, "main/score/total/score"));

        // Clicking alone pays nothing; only the reward callback does.
        Click(defeat, "btns/ad");
        Assert.Equal(100 + paid, ES3.Load<int>(Datas.SpaceEssence));
        AdManager.Get().OnAdPlayed();
        // A second callback pays nothing more: the balance ends at 100 plus the tally twice, not
        // three times.
        AdManager.Get().OnAdPlayed();
        Assert.Equal(100 + 2 * paid, ES3.Load<int>(Datas.SpaceEssence));
        Assert.False(ad.activeSelf);
        // After 12 frames the total label has caught up with the doubled balance.
        EngineHost.Frames(12);
        Assert.Equal((100 + 2 * paid).ToString(), Label(defeat, "main/score/total/score"));
    }

    [Fact]
    public void DefeatRestartStartsANewGameAndQuitGoesHomeBothClearingTheRun()
    {
        string inventories = Path.Combine(DataPath, "MMData", "Inventory");
        Character hero = NewRun();
        // Saving writes the inventory files, so their removal by either defeat button can be seen.
        MMGameEvent.Trigger("Save");
        Assert.True(Directory.Exists(inventories));
        // Set so the restart's reset to 0 is visible.
        GameManager.Instance.PassRoomCount = 3;

        Click(Die(hero, null), "bottom/cancelbtn");
        // The cancel button restarts: a new game straight back into scene_game.
        Click(Open<DefeatView>(), "btns/cancelbtn");
        Assert.True(GameManager.NewGame);
        Assert.True(GameManager.IsGaming);
        Assert.Equal(0, GameManager.Instance.PassRoomCount);
        Assert.False(Directory.Exists(inventories));
        hero = EnterFloor();
        Assert.Equal(1, ES3.Load<int>(Datas.CurrentLevel));
        // A restarted run has the starting 120 coins, not what the previous run held.
        Assert.Equal(120, hero.CharacterInventory.MainInventory.GetQuantity("coin"));

        MMGameEvent.Trigger("Save");
        GameManager.Instance.PassRoomCount = 3;
        Click(Die(hero, null), "bottom/cancelbtn");
        // The confirm button goes home to the colony, also clearing the run.
        Click(Open<DefeatView>(), "btns/confirmbtn");
        Assert.True(GameManager.NewGame);
        Assert.False(GameManager.IsGaming);
        Assert.Equal(0, GameManager.Instance.PassRoomCount);
        Assert.False(Directory.Exists(inventories));
        RunUntil(() => SceneManager.GetActiveScene().name == "scene_colony");
    }

    [Fact]
    public void PortalAtLevel15OpensTheVictoryTallyInsteadOfAFloor()
    {
        floorPortal = true;
        Character hero = NewRun();
        ES3.Save(Datas.SpaceEssence, 0);
        GameManager.Instance.PassRoomCount = 4;
        // Total level 15 makes the floor portal end the run instead of loading another floor.
        TilemapManager.Instance.CurrentTotalLevel = 15;

        Enter(hero);

        Assert.Equal("prefab_ui_victorypanel", Open<DefeatView>().name);
        // Worked: four rooms at 68 to 98 each give 272 to 392 from a zero balance.
        Assert.InRange(ES3.Load<int>(Datas.SpaceEssence), 4 * 68, 4 * 98);
        EngineHost.Frames(3);
        // No loading starts; the game stays in scene_game behind the panel.
        Assert.Equal("scene_game", SceneManager.GetActiveScene().name);
    }
}
