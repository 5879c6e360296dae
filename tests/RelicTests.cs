/*
 * Tests relics through the real level flow. LoadFloor starts the UI and uses ES3 to save a
 * character, a relic list and weapon flags. It then loads scene_game, whose builder
 * BuildLevelScene adds the managers, inventories, hero prefab and pool prefabs, and returns the
 * hero that LevelManager spawned. Grant sends an MMArtifactEvent Use for a relic id. Tests read
 * the results from the hero's components, from ArtifactManager.Content and from the views.
 * BuildMap supplies the level numbers the reward code reads and must run before any reward is
 * spawned.
 */
using System.Linq;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// Relics granted, stacked, offered on the reward screen, dropped by the boss, kept across floors, listed on pause.
public class RelicTests : GameTest
{
    // What a level scene holds for relics: the managers, the two inventories, the hero prefab with a gun, pool prefabs.
    static void BuildLevelScene()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>();
        // The pool must be named "GamePool", the name the tests look it up by in
        // PoolManager.Pools.
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        new GameObject("ArtifactManager").AddComponent<ArtifactManager>();
        // Persistent is off, so these inventories are left out of the inventory save and load.
        new GameObject("MainInventory").AddComponent<Inventory>().Persistent = false;
        new GameObject("WeaponInventory").AddComponent<Inventory>().Persistent = false;
        Transform prefabs = new GameObject("Prefabs").transform;
        // The inactive parent keeps the prefab components dormant until they are instantiated.
        prefabs.gameObject.SetActive(false);
        var gun = Make("Gun", prefabs, typeof(Weapon), typeof(WeaponAmmo)).GetComponent<Weapon>();
        var weaponData = new InventoryWeapon { ItemID = "gun", TargetInventoryName = "WeaponInventory", EquippableWeapon = gun };
        var hero = Make("Hero", prefabs, typeof(Character), typeof(Health), typeof(CharacterArtifact), typeof(CharacterMovement),
            typeof(CharacterHandleWeapon), typeof(CharacterInventory), typeof(BoxCollider2D)).GetComponent<Character>();
        hero.CharacterType = Character.CharacterTypes.Player;
        hero.Data = new CharacterData();
        hero.GetComponent<CharacterInventory>().AutoEquipWeaponOnStart = weaponData;
        var level = new GameObject("LevelManager");
        level.AddComponent<BoxCollider>();
        var levelManager = level.AddComponent<LevelManager>();
        levelManager.PlayerPrefabs = new[] { hero };
        // Four coin prefabs and two ammo prefabs, used for the drops that rewards and trigger
        // relics spawn into the pool.
        levelManager.CoinPrefabs = Enumerable.Range(0, 4).Select(i => Make("Coin" + i, prefabs)).ToArray();
        levelManager.AmmoPrefab = new[] { Make("Ammo0", prefabs), Make("Ammo1", prefabs) };
    }

    // Starts the UI as App does, then loads a floor: LevelManager.Start sends "Load" and makes the hero.
    static Character LoadFloor(params int[] savedRelics)
    {
        BuildFirstScene();
        Singleton<UIManager>.Get().Start();
        // These keys are written before the scene loads, so the hero reads them when it spawns.
        ES3.Save("CharacterId", 1);
        ES3.Save("FreeSpaceEssenceDay", -1);
        // The saved relic ids come back as held relics on the new floor.
        ES3.Save(Datas.ArtifactList, savedRelics);
        foreach (string key in Datas.TemporaryWeaponActived) ES3.Save(key, false);
        // Registers the builder so that LoadScene("scene_game") runs BuildLevelScene.
        EngineHost.AddScene("scene_game", BuildLevelScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_game");
        // Three frames let LevelManager.Start spawn the hero and apply the saved relics.
        EngineHost.Frames(3);
        return LevelManager.Instance.Players[0];
    }

    // The floor's TilemapManager, without a generated map: only the level numbers the rewards read.
    static void BuildMap()
    {
        var map = new GameObject("TilemapManager");
        // The fields are set while the object is inactive, so its Awake and OnEnable see them once
        // it is activated.
        map.SetActive(false);
        var m = map.AddComponent<TilemapManager>();
        m.wallsShadowTilemap = new GameObject("WallsShadow").AddComponent<Tilemap>();
        m.CurrentLevel = 1;
        m.LevelCountPerScene = 3;
        m.battleRoomCount = 4;
        map.SetActive(true);
    }

    static void Grant(int id)
    {
        // Grants the relic by id through the Use event, with no pickup or view involved.
        MMArtifactEvent.Trigger(MMArtifactEventType.Use, ArtifactObserver.GetArtifactData(id));
    }

    [Fact]
    public void GrantingRelicsStacksTheirBonusesOnTheHeroAndGivesTheOneOffGifts()
    {
        Character hero = LoadFloor();
        CharacterArtifact totals = hero.CharacterArtifact;
        Weapon gun = hero.CharacterHandleWeapon.CurrentWeapon;
        Health health = hero.CharacterHealth;
        // Read before granting, so the gift can be checked as a difference of +2.
        int maxHealth = health.MaximumHealth;

        Grant(23);
        Grant(1);
        Grant(73);
        Grant(3);
        Grant(9);

        // The granted damage bonuses add up to 0.15, the gun's damage rises to 12, and movement
        // speed becomes 6 × 1.1 = 6.6.
        Assert.Equal(0.15f, totals.Damage, 3);
        Assert.Equal(12, gun.DamageCaused);
        Assert.True(totals.Bounce);
        Assert.Equal(6.6f, hero.GetComponent<CharacterMovement>().MovementSpeed, 3);
        // The one-off gifts give 2 armor, 2 more maximum health with the hero healed to full, and
        // 20 coins.
        Assert.Equal(2, health.CurrentArmor);
        Assert.Equal(maxHealth + 2, health.MaximumHealth);
        Assert.Equal(health.MaximumHealth, health.CurrentHealth);
        Assert.Equal(20, hero.CharacterInventory.MainInventory.GetQuantity("coin"));
        Assert.Equal(new[] { "23", "1", "73", "3", "9" }, ArtifactManager.Instance.Content.Select(a => a.ItemID));
        // The new-relic tips panel shows the short description of the latest grant, relic 9.
        Assert.Equal(ArtifactObserver.GetArtifactData(9).ShortDescription, Label(UnityEngine.Object.FindObjectOfType<GameView>(), "newartifacttips/info"));
        // A second speed bonus adds to the first: 6 x (1 + 0.1 + 0.1).
        Grant(3);
        Assert.Equal(7.2f, hero.GetComponent<CharacterMovement>().MovementSpeed, 3);
    }

    [Fact]
    public void TriggerRelicsDropCoinsAndRaiseTheCapsuleShieldOnHitsUntilStopped()
    {
        Character hero = LoadFloor();
        Health health = hero.CharacterHealth;
        Transform pool = PoolManager.Pools["GamePool"].transform;
        Grant(28);
        Grant(33);
        Grant(71);
        Grant(72);
        EngineHost.Frame();
        // After one frame, these two relics attach their effect objects as children of the hero.
        Assert.NotNull(hero.transform.Find("prefab_fx_artifact_71"));
        Assert.NotNull(hero.transform.Find("prefab_fx_artifact_72"));

        health.Damage(1, null, 0f, 0f);
        // The first hit lands and drops two pickups into the pool. The second hit is blocked by
        // the shield it raised, whose effect is the child prefab_fx_artifact_33.
        Assert.Equal(9, health.CurrentHealth);
        Assert.Equal(2, pool.childCount);
        Assert.NotNull(hero.transform.Find("prefab_fx_artifact_33"));
        health.Damage(1, null, 0f, 0f);
        Assert.Equal(9, health.CurrentHealth);

        // The shield lasts 5 s; a hit during the 10 s cooldown after it is taken.
        EngineHost.Frames(310);
        health.Damage(1, null, 0f, 0f);
        health.Damage(1, null, 0f, 0f);
        // Once the shield and cooldown have passed, both hits land, and each adds two pool
        // children: 2 + 2 + 2 = 6.
        Assert.Equal(7, health.CurrentHealth);
        Assert.Equal(6, pool.childCount);

        // Stopping every trigger relic ends their effects, so a further hit spawns nothing.
        foreach (TriggerArtifact relic in hero.GetComponentsInChildren<TriggerArtifact>()) relic.CaseArtifactStop();
        health.Damage(1, null, 0f, 0f);
        Assert.Equal(6, pool.childCount);
    }

    [Fact]
    public void TheRewardScreenOffersThreeNewRelicsAndSellsTheChosenOne()
    {
        Character hero = LoadFloor();
        Inventory main = hero.CharacterInventory.MainInventory;
        Grant(1);
        Grant(23);
        BuildMap();
        // The first reward call opens no screen; the second opens it, and the screen blocks input.
        LevelManager.Instance.SpawnNormalRoomReward(Vector3.zero);
        EngineHost.Frames(100);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ArtifactRewardView>());
        LevelManager.Instance.SpawnNormalRoomReward(Vector3.zero);
        EngineHost.Frames(100);
        var view = UnityEngine.Object.FindObjectOfType<ArtifactRewardView>();
        Assert.True(InputManager.InputBlock);
        Transform grid = view.transform.Find("bottom/Grid");
        // Each offer is matched back to its relic data by the name label of its grid slot.
        var offered = Enumerable.Range(0, 3).Select(i => ArtifactObserver.ArtifactsList.First(e => e.data?.ItemName == Label(grid.GetChild(i), "name")).data).ToList();
        Assert.Equal(3, offered.Distinct().Count());
        // Offers never include the held relics 1 and 23 or any relic with Class 0.
        Assert.All(offered, a => Assert.True(a.Class > 0 && a.ItemID != "1" && a.ItemID != "23"));
        // The coin label shows the 20 coins gained from the earlier grants.
        Assert.Equal("20", Label(view, "bottom/coin/coinvalue"));

        // Confirm with nothing selected does nothing.
        Click(view, "bottom/selectbtn");
        // Pressing select with nothing chosen changes nothing.
        Assert.Equal(2, ArtifactManager.Instance.Content.Count);

        // Too few coins: the warning plays again and nothing is sold.
        var warning = view.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>().First(d => d.id == "artifactreward_coinnotenough");
        int warned = 0;
        warning.hasOnComplete = true;
        warning.onComplete.AddListener(() => warned++);
        // Relies on at least one offer costing more than the 20 coins held.
        int dear = offered.FindIndex(a => a.Price > 20);
        Click(grid.GetChild(dear), "base1");
        Click(view, "bottom/selectbtn");
        EngineHost.Frames(40);
        // The warning tween finishes once within 40 frames, and the relic is not added.
        Assert.Equal(1, warned);
        Assert.Equal(2, ArtifactManager.Instance.Content.Count);

        // The ad gives 100 coins, then its button goes.
        Click(view, "bottom/adbtn");
        // The coins arrive only when AdManager reports that the ad was played.
        Assert.Equal(20, main.GetQuantity("coin"));
        SingletonMonoBehaviour<AdManager>.Get().OnAdPlayed();
        Assert.Equal(120, main.GetQuantity("coin"));
        Assert.Equal("120", Label(view, "bottom/coin/coinvalue"));
        Assert.False(view.transform.Find("bottom/adbtn").gameObject.activeSelf);

        Click(view, "bottom/selectbtn");
        Assert.Same(offered[dear], ArtifactManager.Instance.Content.Last());
        Assert.Equal(3, ArtifactManager.Instance.Content.Count);
        // Buying takes the price and closing the screen adds 10 coins; for example, a price of 50
        // leaves 120 - 50 + 10 = 80.
        Assert.Equal(120 - offered[dear].Price + 10, main.GetQuantity("coin"));
        // Closing lifts the input block, and the view deactivates on the next frame.
        Assert.False(InputManager.InputBlock);
        EngineHost.Frame();
        Assert.False(view.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WithOneRelicLeftInEachClassTheRewardScreenOffersThoseTwoAndHidesTheThirdSlot()
    {
        // Six relics are held, so only relics 9 and 41 are left to offer; two slots show and the
        // third is hidden.
        Character hero = LoadFloor(1, 2, 3, 23, 28, 33);
        // This gives enough coins to buy either offer.
        hero.CharacterInventory.MainInventory.AddItem(Resources.Load<InventoryItem>("Data/data_item_coin"), 120);
        BuildMap();
        for (int i = 0; i < 2; i++)
        {
            LevelManager.Instance.SpawnNormalRoomReward(Vector3.zero);
            EngineHost.Frames(100);
        }
        var view = UnityEngine.Object.FindObjectOfType<ArtifactRewardView>();
        Transform grid = view.transform.Find("bottom/Grid");
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => grid.GetChild(i).gameObject.activeSelf));
        var left = new[] { ArtifactObserver.GetArtifactData(9), ArtifactObserver.GetArtifactData(41) };
        var offered = Enumerable.Range(0, 2).Select(i => left.Single(a => a.ItemName == Label(grid.GetChild(i), "name"))).ToList();
        Assert.Equal(2, offered.Distinct().Count());

        Click(grid.GetChild(1), "base1");
        Click(view, "bottom/selectbtn");
        Assert.Same(offered[1], ArtifactManager.Instance.Content.Last());
        // The six saved relics plus the one just bought.
        Assert.Equal(7, ArtifactManager.Instance.Content.Count);
    }

    [Fact]
    public void WithTheFreeRewardRelicOneOfferCostsNothingAndClosingGivesTenCoins()
    {
        Character hero = LoadFloor();
        Grant(41);
        // The screen is opened directly, without going through the room rewards.
        var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_ArtifactRewardView);
        Transform grid = view.transform.Find("bottom/Grid");
        // Picks the single slot whose price label reads that string instead of a coin amount.
        int free = Enumerable.Range(0, 3).Single(i => Label(grid.GetChild(i), "num") == "免费");
        Click(grid.GetChild(free), "base1");
        Click(view, "bottom/selectbtn");
        // The free offer is taken even though no coins were added.
        Assert.Equal(2, ArtifactManager.Instance.Content.Count);

        view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_ArtifactRewardView);
        Click(view, "bottom/cancelbtn");
        // Cancelling adds no relic and leaves input unblocked.
        Assert.Equal(2, ArtifactManager.Instance.Content.Count);
        Assert.Equal(20, hero.CharacterInventory.MainInventory.GetQuantity("coin"));
        Assert.False(InputManager.InputBlock);
    }

    [Fact]
    public void TheBossDropsARelicThatIsGrantedWhenPicked()
    {
        Character hero = LoadFloor();
        BuildMap();
        Grant(1);

        // The boss reward spawns exactly one ItemPicker into the pool, and never for a relic
        // already held.
        LevelManager.Instance.SpawnBossRoomReward(Vector3.zero);
        ItemPicker drop = PoolManager.Pools["GamePool"].GetComponentsInChildren<ItemPicker>().Single();
        var data = (ArtifactData)drop.Item;
        Assert.NotEqual("1", data.ItemID);
        // The picker is named from the id padded to two digits; for example, id "9" gives
        // "prefab_picker_artifact_09".
        Assert.StartsWith("prefab_picker_artifact_" + data.ItemID.PadLeft(2, '0'), drop.name);
        // One frame lets the picker start before the hero touches it.
        EngineHost.Frame();
        drop.GetComponent<PickableItem>().OnTriggerEnter2D(hero.GetComponent<BoxCollider2D>());

        Assert.Same(data, ArtifactManager.Instance.Content.Last());
        Assert.Equal(2, ArtifactManager.Instance.Content.Count);
        // Picking it up grants the relic and deactivates the drop.
        Assert.False(drop.gameObject.activeSelf);
    }

    [Fact]
    public void RelicsAreSavedWithTheRunAndComeBackOnTheNextFloorWithoutTheirGifts()
    {
        // What TilemapManager.Reset saved for a new game with relics 71-75 earned.
        Character hero = LoadFloor(71, 72, 73, 74, 75);
        // The saved relics apply their ongoing bonuses again on load.
        Assert.True(hero.CharacterArtifact.BallLightning);
        Assert.Equal(0.05f, hero.CharacterArtifact.Damage, 3);
        Grant(9);
        Assert.Equal(2, hero.CharacterHealth.CurrentArmor);
        // Save writes the held relics, including 9, for the next load.
        hero.Save();

        EngineHost.AddScene("scene_game", BuildLevelScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_game");
        EngineHost.Frames(3);
        hero = LevelManager.Instance.Players[0];
        // The reload keeps the order the relics were granted in, with 9 after the saved ones.
        Assert.Equal(new[] { "71", "72", "73", "74", "75", "9" }, ArtifactManager.Instance.Content.Select(a => a.ItemID));
        Assert.Equal(0.05f, hero.CharacterArtifact.Damage, 3);
        Assert.True(hero.CharacterArtifact.SurroundShield);
        Assert.Equal(2, hero.CharacterHealth.CurrentArmor);
        Assert.Equal(12, hero.CharacterHealth.MaximumHealth);
        Assert.True(ArtifactManager.NeedUpdateProperty);
    }

    [Fact]
    public void ThePauseScreenListsTheHeldRelicsAndAClickSelectsAnother()
    {
        LoadFloor();
        Grant(1);
        Grant(23);
        var pause = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Pause);
        Transform grid = pause.transform.Find("artifact/artifactlist/artifactlistbase/scrollview/viewport/artifactlistgrid");
        Assert.Equal(2, grid.childCount);
        const string name = "artifact/artifactinfo/artifactname";
        // The first listed relic is selected by default, and its name is shown.
        Assert.Equal(ArtifactObserver.GetArtifactData(1).ItemName, Label(pause, name));
        Assert.True(grid.GetChild(0).Find("select").gameObject.activeSelf);

        // Clicking another icon moves both the select marker and the shown name to that relic.
        Click(grid.GetChild(1), "icon");
        Assert.Equal(ArtifactObserver.GetArtifactData(23).ItemName, Label(pause, name));
        Assert.False(grid.GetChild(0).Find("select").gameObject.activeSelf);
        Assert.True(grid.GetChild(1).Find("select").gameObject.activeSelf);
    }
}
