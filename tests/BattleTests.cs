/*
 * Exercises battle rooms, enemy deaths, reward drops, pickups and the shop against a scene built
 * in code. Load registers a Probe for every UIEvent, makes BuildScene the builder of scene_battle,
 * loads that scene and runs two frames so start-up code runs. It then clears the map and hand-lays
 * four walled rooms, each with a mask and a door. Each test creates the TilemapRoom it needs with
 * Room, enters it through Touch, advances time with EngineHost.Frame or Frames, and checks
 * enemies, door locks, pool drops, inventory and the notifications the Probe heard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// Room battles, enemy deaths, rewards, pickups and the shop, on a small hand-made floor (seed 1).
public class BattleTests : GameTest
{
    /// <summary>
    /// Stands in for a view, so a test can read back what the game announced and with which data.
    /// </summary>
    class Probe : BaseViewAction
    {
        public readonly List<NotificationData> Heard = new List<NotificationData>();
        public override void HandleNotification(NotificationData data) { Heard.Add(data); }
        /// <summary>
        /// Returns the data of the latest notification with that name; Enumerable.Last throws if
        /// none was heard, so call Got first when absence is possible.
        /// </summary>
        public object[] Last(UIEvent e) => Heard.Last(d => d.Name == e).Data;
        public bool Got(UIEvent e) => Heard.Any(d => d.Name == e);
    }

    // The scene's LevelManager minus the floor generation of its Start: the hero already stands in the scene.
    class Level : LevelManager
    {
        /// <summary>
        /// Replaces the base Start entirely, so nothing else from it runs. It needs a Player-typed
        /// Character in the scene and the GamePool pool to be registered by the time it runs.
        /// </summary>
        protected override void Start()
        {
            Players = new List<Character> { FindObjectsOfType<Character>().First(c => c.CharacterType == Character.CharacterTypes.Player) };
            GamePool = PoolManager.Pools["GamePool"];
        }
    }

    /// <summary>
    /// xUnit makes a new test-class instance for each test, so every test gets a fresh Probe with
    /// an empty history.
    /// </summary>
    readonly Probe probe = new Probe();
    Transform prefabs;
    TilemapManager map;
    Level level;
    Character hero;
    /// <summary>
    /// Indexed by room index and then by door. doors[i][0] is the door Load adds for room i.
    /// </summary>
    List<List<KeyOperatedZone>> doors;

    static T New<T>(string name, Transform parent = null, params Type[] more) where T : Component
    {
        var go = Make(name, parent, more);
        // GetComponent is tried first so that a type already added through more is not added
        // twice. For example, the hero passes typeof(Character) in more and gets that same
        // component back.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // Prefabs sit under an inactive holder; a pickup carries its item.
    T Pickup<T>(string name, string item, int quantity = 1) where T : PickableItem
    {
        // The picker and T are added to one object, so the returned T shares the Item and Quantity
        // set below.
        var picker = New<InventoryPickableItem>(name, prefabs, typeof(BoxCollider2D), typeof(T));
        picker.Item = Resources.Load<InventoryItem>("Data/" + item);
        picker.Quantity = quantity;
        return picker.GetComponent<T>();
    }

    void BuildScene()
    {
        New<GameManager>("GameManager");
        New<SpawnPool>("GamePool").poolName = "GamePool";
        prefabs = new GameObject("Prefabs").transform;
        // The holder is inactive, so the prefabs under it do not wake or enable until a copy is
        // made outside it.
        prefabs.gameObject.SetActive(false);
        New<Inventory>("MainInventory");
        // Two slots; the weapon test expects a picked-up second weapon in Content[1].
        New<Inventory>("WeaponInventory").Content = new InventoryItem[2];
        hero = New<Character>("Hero", null, typeof(BoxCollider2D), typeof(Character), typeof(Health), typeof(CharacterArtifact));
        hero.CharacterType = Character.CharacterTypes.Player;
        var handle = hero.gameObject.AddComponent<CharacterHandleWeapon>();
        handle.InitialWeapon = New<Weapon>("Gun", prefabs, typeof(WeaponAmmo));
        handle.NoAmmo = new GameObject("NoAmmo");
        hero.gameObject.AddComponent<CharacterInventory>().AutoEquipWeaponOnStart = Resources.Load<InventoryWeapon>("Data/data_weapon_02_01");

        level = New<Level>("LevelManager", null, typeof(BoxCollider));
        // One coin prefab per value in Coin_Values, each carrying that value as its Quantity. The
        // pickup test expects CoinPrefabs[2] to be worth 9.
        level.CoinPrefabs = GameConstants.Coin_Values.Select(v => Pickup<Coin>("Coin" + v, "data_item_coin", v).gameObject).ToArray();
        var big = Pickup<Ammo>("AmmoBig", "data_item_ammo_01");
        big.FullAmmo = true;
        level.AmmoPrefab = new[] { big.gameObject, Pickup<Ammo>("AmmoSmall", "data_item_ammo_02").gameObject };
        var potion = Pickup<Aid>("Potion", "data_item_aid_01");
        // The pickup test depends on this: 5 damage taken, then this potion, leaves the hero at 9
        // health.
        potion.HealthBonus = 4;
        level.AidPrefabs = new[] { potion.gameObject, Pickup<Aid>("Food", "data_item_aid_02").gameObject };
        var armor = Pickup<Armor>("Armor", "data_item_armor");
        // The pickup test expects this 2 as the last value of UpdatePlayerHp after the armor is
        // picked up.
        armor.ArmorBonus = 2;
        level.ArmorPrefab = armor.gameObject;
        level.KeyPrefab = Pickup<PickableItem>("Key", "data_item_key").gameObject;

        map = New<TilemapManager>("TilemapManager");
        // Holders the map uses; Enemies() reads spawned enemies from the "Enemies" child.
        foreach (string child in new[] { "Enemies", "Props", "Rooms", "Doors", "DestructibleObjects" })
            new GameObject(child).transform.SetParent(map.transform);
        Tilemap Map(string name) => New<Tilemap>(name);
        (map.groundTilemap, map.groundDecorationTilemap, map.specialTerrainTilemap) = (Map("Ground"), Map("GroundDecoration"), Map("Special"));
        (map.topWallTilemap, map.bottomWallTilemap, map.holesTilemap, map.wallsShadowTilemap) = (Map("TopWall"), Map("BottomWall"), Map("Holes"), Map("Shadow"));
        // The names run Enemy01 to Enemy28, so characters 5 and 6 of a spawned enemy's name give
        // its id; for example, "Enemy13" gives 13.
        map.EnemyPrefabs = Enumerable.Range(1, 28).Select(i => New<Character>("Enemy" + i.ToString("00"), prefabs, typeof(Health))).ToArray();
        var boss = New<Health>("Boss", prefabs, typeof(Character));
        // The boss test relies on this 100: InitBossHp reports 100, and a 30-point hit leaves 70.
        boss.MaximumHealth = boss.InitialHealth = 100;
        map.BossPrefabs = new[] { boss.GetComponent<Character>() };
        // battleRoomCount = 1 puts the boss room's doors at doors[1] and the challenge room's at
        // doors[2], as the boss and challenge test indexes them.
        map.CurrentWorld = map.CurrentLevel = map.CurrentTotalLevel = map.battleRoomCount = 1;
        map.LevelCountPerScene = 3;
        // These settings match the 12x12 rooms laid out in Load.
        map.maxWidth = map.maxHeight = 12;
        map.roomDensityFactor = 0.05f;
        map.roomDifficultyMinFactor = map.roomDifficultyMaxFactor = 1;
        map.roomDifficultyFloatFactor = 0.5f;
        map.roomEliteEnemy = 0.85f;
    }

    // Loads the scene, then lays out what GenerateRectangles would: four 12x12 walled rooms 20 apart
    // (0 battle, 1 boss, 2 challenge, 3 shop), each with a mask and a door.
    void Load()
    {
        // Saved before the scene loads, so any start-up code that reads CharacterId finds 1.
        ES3.Save("CharacterId", 1);
        foreach (UIEvent e in Enum.GetValues<UIEvent>())
            Singleton<UINotify>.Get().RegisterObserver(e, probe);
        EngineHost.AddScene("scene_battle", BuildScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_battle");
        EngineHost.Frames(2);
        // Clearing happens after the start-up frames, so the rooms laid out below are all the map
        // holds.
        map.Clear();
        // Reads a non-public instance field of TilemapManager by reflection; Doors and
        // startPointList are not public.
        object Field(string name) => typeof(TilemapManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
        doors = (List<List<KeyOperatedZone>>)Field("Doors");
        Tile ground = new Tile { name = "ground" }, wall = new Tile { name = "wall" };
        for (int i = 0; i < 4; i++)
        {
            for (int x = 0; x < 12; x++)
                for (int y = 0; y < 12; y++)
                {
                    // The border ring goes to the bottom wall map and the inside 10x10 to ground.
                    // Room i covers x = i*20 to i*20+11, leaving an 8-tile gap before the next
                    // room.
                    bool edge = x == 0 || y == 0 || x == 11 || y == 11;
                    (edge ? map.bottomWallTilemap : map.groundTilemap).SetTile(new Vector3Int(i * 20 + x, y, 0), edge ? wall : ground);
                }
            map.widthList.Add(12);
            map.heightList.Add(12);
            ((List<Vector3Int>)Field("startPointList")).Add(new Vector3Int(i * 20, 0, 0));
            map.RoomMasks.Add(New<FxRoomMask>("Mask" + i));
            doors[i].Add(New<KeyOperatedZone>("Door" + i));
        }
    }

    /// <summary>
    /// The index must match a room laid out in Load, since doors, masks and start points share that
    /// index. The position i*20 matches that room's start point.
    /// </summary>
    T Room<T>(int i, TilemapRoomType type) where T : TilemapRoom
    {
        T room = New<T>("Room" + i);
        room.transform.position = new Vector3(i * 20, 0);
        room.tilemapRoomType = type;
        room.Initialization(i, new Vector2(10, 10), new Vector2(6, 6));
        return room;
    }

    void Touch(Component trigger) => Touch(trigger, hero);

    Character[] Enemies() => map.transform.Find("Enemies").GetComponentsInChildren<Character>();

    /// <summary>
    /// Counts only active objects that the pool reports as spawned, so a despawned drop no longer
    /// appears.
    /// </summary>
    List<Transform> Drops() => Enumerable.Range(0, level.GamePool.transform.childCount).Select(i => level.GamePool.transform.GetChild(i))
        .Where(t => t.gameObject.activeSelf && level.GamePool.IsSpawned(t)).ToList();

    static void KillAll(IEnumerable<Character> enemies)
    {
        foreach (Character c in enemies) c.GetComponent<Health>().Kill();
        // One frame lets the game handle the deaths before the test checks the results.
        EngineHost.Frame();
    }

    [Fact]
    public void BattleRoomLocksFightsTwoWavesRewardsAndUnlocks()
    {
        Load();
        hero.CharacterArtifact.EliteEnemy = true;
        var room = Room<TilemapNormalRoom>(0, TilemapRoomType.TilemapRoomType_Normal);

        // A death while no room is active counts nothing.
        map.GenerateEnemy(new Vector3(5, 5), 0, false, false);
        KillAll(Enemies());
        EngineHost.Frames(120);
        Assert.Empty(Enemies());
        Assert.False(doors[0][0].Locked);

        Touch(room);
        Assert.True(doors[0][0].Locked);
        Assert.Equal(GameState.GameState_NormalBattle, GameManager.Instance.GameState);
        int[] world1 = { 2, 13, 4, 3, 17, 18, 19, 14, 23, 24, 25 };
        int kills = 0;
        for (int wave = 1; wave <= 2; wave++)
        {
            // 300 frames give the next wave time to spawn.
            EngineHost.Frames(300);
            Character[] enemies = Enemies();
            // Area 144 x density 0.05 = 7, plus one per melee id 2; ids from world 1's lists.
            Assert.InRange(room.enemyCount, 7, 10);
            Assert.Equal(room.enemyCount, enemies.Length);
            Assert.All(enemies, e => Assert.Contains(int.Parse(e.name.Substring(5, 2)), world1));
            // The EliteEnemy relic lifts the elite chance 0.85 to 1.
            Assert.All(enemies, e => Assert.Equal(1.2f, e.transform.localScale.x));
            Assert.All(enemies, e => Assert.True(e.IsElite));
            // Neither clear effect fires before the second wave is dead.
            Assert.False(probe.Got(UIEvent.PlaySceneClearFx) || probe.Got(UIEvent.PlayRoomClearFx));
            KillAll(enemies);
            kills += enemies.Length;
        }
        // Only after both waves die does the room count as passed.
        Assert.Equal(1, GameManager.Instance.PassRoomCount);
        Assert.True(probe.Got(UIEvent.PlaySceneClearFx) || probe.Got(UIEvent.PlayRoomClearFx));
        // Each elite dropped two one-coins, the stray one.
        Assert.Equal(2 * kills + 1, Drops().Count(t => t.GetComponent<Coin>() != null));

        // The clear tween's end sends UnlockDoors (GameView).
        MMGameEvent.Trigger("UnlockDoors");
        Assert.False(doors[0][0].Locked);
        Assert.Equal(GameState.GameState_Idle, GameManager.Instance.GameState);
        // A cleared room does not start again when re-entered.
        Touch(room);
        EngineHost.Frames(120);
        Assert.Empty(Enemies());
    }

    [Fact]
    public void ChallengeRoomFightsElitesAndBossDeathDropsBossReward()
    {
        Load();
        var challenge = Room<TilemapBattleRoom>(2, TilemapRoomType.TilemapRoomType_Challenge);
        Touch(challenge);
        // Index battleRoomCount + 1 = 2 is the challenge room's door.
        Assert.True(doors[map.battleRoomCount + 1][0].Locked);
        EngineHost.Frames(300);
        Character[] elites = Enemies();
        Assert.Equal(challenge.challengeEnemyCount, elites.Length);
        Assert.All(elites, e => Assert.True(e.IsElite));
        KillAll(elites.Skip(1));
        // The last elite is moved far away, so reward drops that land near room 2 cannot be coming
        // from where it dies.
        elites[0].transform.position = new Vector3(500, 500);
        var before = Drops();
        KillAll(elites.Take(1));
        Assert.True(Drops().Except(before).Count(t => Vector3.Distance(t.position, map.GetRoomPos(2)) < 5) >= 2);
        Assert.True(probe.Got(UIEvent.PlayRoomClearFx));
        MMGameEvent.Trigger("UnlockDoors");
        Assert.False(doors[map.battleRoomCount + 1][0].Locked);

        var bossRoom = Room<TilemapBattleRoom>(1, TilemapRoomType.TilemapRoomType_Boss);
        map.GenerateBoss(map.GetRoomPos(1));
        Assert.Equal(0, (int)probe.Last(UIEvent.BossShowingUp)[0]);
        // InitBossHp is checked only after one more frame.
        EngineHost.Frame();
        Assert.Equal(100, (int)probe.Last(UIEvent.InitBossHp)[1]);
        Touch(bossRoom);
        Assert.True(doors[map.battleRoomCount][0].Locked);
        Health boss = level.Boss.GetComponent<Health>();
        // 100 - 30 = 70 is the value UpdateBossHp must report.
        boss.Damage(30, hero.gameObject, 0f, 0f);
        Assert.Equal(70, (int)probe.Last(UIEvent.UpdateBossHp)[0]);
        before = Drops();
        boss.Kill();
        var reward = Drops().Except(before).ToList();
        Assert.Equal(1, GameManager.Instance.DefeatBossCount);
        Assert.True(probe.Got(UIEvent.PlaySceneClearFx));
        // 8 x level 1 + 1..9 in coins, a relic and five ammo.
        Assert.InRange(reward.Where(t => t.GetComponent<Coin>() != null).Sum(t => t.GetComponent<ItemPicker>().Quantity), 9, 17);
        Assert.Single(reward, t => t.name.StartsWith("prefab_picker_artifact_"));
        Assert.Equal(5, reward.Count(t => t.GetComponent<Ammo>() != null));
        MMGameEvent.Trigger("UnlockDoors");
        Assert.False(doors[map.battleRoomCount][0].Locked);
    }

    [Fact]
    public void RewardsSplitCoinsGreedilyAndDropAmmoAndKeysByChance()
    {
        Load();
        var pos = new Vector3(6, 6);
        // A greedy split of 62 gives 16 + 16 + 16 + 9 + 4 + 1, the sorted quantities asserted
        // next.
        level.SpawnCoinReward(62, pos);
        var coins = Drops();
        Assert.Equal(new[] { 1, 4, 9, 16, 16, 16 }, coins.Select(t => t.GetComponent<ItemPicker>().Quantity).OrderBy(q => q));
        // Each coin lands at or above the drop point, between 2 and 4.25 away from it.
        Assert.All(coins, t => Assert.True(t.position.y >= pos.y && Vector3.Distance(t.position, pos) is >= 2f and <= 4.25f));
        // The coins are despawned so that the next counts start from an empty pool.
        coins.ForEach(level.DespawnByPoolManager);

        for (int i = 0; i < 300; i++)
            level.SpawnEnemyReward(i % 2 == 0, pos);
        var drops = Drops();
        Assert.Equal(450, drops.Count(t => t.GetComponent<Coin>() != null));
        Assert.InRange(drops.Count(t => t.GetComponent<Ammo>() != null), 65, 115);
        Assert.InRange(drops.Count(t => t.name.StartsWith("Key")), 3, 18);
    }

    [Fact]
    public void WalkingOntoPickupsFillsInventoryHealthArmorAmmoAndWeapons()
    {
        Load();
        // A copy is spawned from the pool and given one frame to start before it is touched.
        T Drop<T>(GameObject prefab) { Transform t = level.GamePool.Spawn(prefab); EngineHost.Frame(); return t.GetComponent<T>(); }
        var coin = Drop<Coin>(level.CoinPrefabs[2]);
        Touch(coin);
        Touch(Drop<PickableItem>(level.KeyPrefab));
        EngineHost.Frame();
        // One 9-coin pickup; the key goes to the key count instead.
        Assert.Equal(9, hero.CharacterInventory.MainInventory.GetQuantity("coin"));
        Assert.Equal(9, (int)probe.Last(UIEvent.UpdateCoin)[0]);
        Assert.Equal(1, (int)probe.Last(UIEvent.UpdateKey)[0]);
        Assert.False(coin.gameObject.activeSelf);

        // Aid at full health stays on the ground.
        var aid = Drop<Aid>(level.AidPrefabs[0]);
        Touch(aid);
        Assert.True(aid.gameObject.activeSelf);
        Assert.False(probe.Got(UIEvent.PlayPickHpFx));
        hero.CharacterHealth.Damage(5, null, 0f, 0f);
        Touch(aid);
        Assert.Equal(9, hero.CharacterHealth.CurrentHealth);
        Assert.True(probe.Got(UIEvent.PlayPickHpFx));
        Assert.NotNull(hero.transform.Find("prefab_fx_pickaid_explosion"));
        Touch(Drop<Armor>(level.ArmorPrefab));
        Assert.True(probe.Got(UIEvent.PlayPickShieldFx));
        // 9 matches CurrentHealth above, and 2 is the Armor prefab's ArmorBonus.
        Assert.Equal(new object[] { 9, 10, 2 }, probe.Last(UIEvent.UpdatePlayerHp));

        Weapon gun = hero.CharacterHandleWeapon.CurrentWeapon;
        // The small ammo adds 12% of MaxAmmo, rounded up. With MaxAmmo 100, for example, 10
        // becomes 10 + 12 = 22.
        gun.WeaponAmmo.CurrentAmmoAvailable = 10;
        Touch(Drop<Ammo>(level.AmmoPrefab[1]));
        Assert.Equal(10 + Mathf.CeilToInt(gun.WeaponAmmo.MaxAmmo * 0.12f), gun.WeaponAmmo.CurrentAmmoAvailable);
        Assert.Equal(gun.CurrentAmmoLoaded + gun.WeaponAmmo.CurrentAmmoAvailable, (int)probe.Last(UIEvent.UpdateFirstWeaponAmmo)[2]);

        // A weapon pickup does not equip on touch: it shows the pick-up button, and the PickUp
        // event then puts it in the second slot.
        var weapon = UnityEngine.Object.Instantiate(Resources.Load<InventoryWeapon>("Data/data_weapon_08_01").Prefab);
        EngineHost.Frame();
        Touch(weapon.GetComponent<PickableWeapon>());
        Assert.True((bool)probe.Last(UIEvent.UpdatePickUpButton)[0]);
        MMGameEvent.Trigger("PickUp");
        EngineHost.Frame();
        Assert.Equal("08_01", hero.CharacterInventory.WeaponInventory.Content[1].ItemID);
        Assert.True((bool)probe.Last(UIEvent.UpdateSecondWeapon)[0]);

        // With no weapon in hand, ammo stays on the ground.
        hero.CharacterHandleWeapon.ChangeWeapon(null);
        var ammo = Drop<Ammo>(level.AmmoPrefab[1]);
        Touch(ammo);
        Assert.True(ammo.gameObject.activeSelf);
    }

    [Fact]
    public void ShopFillsFourGoodsRaisesTheNearestAndSellsOnlyForEnoughCoins()
    {
        Load();
        var shop = New<PropShop>("Shop", null, typeof(BoxCollider2D));
        shop.transform.position = new Vector3(66, 6);
        // Four slots sit at local x = -3, -1, 1 and 3, with each image 0.5 above its slot.
        shop.itemRoot = Enumerable.Range(0, 4).Select(i => new GameObject("Slot" + i).transform).ToArray();
        shop.itemImage = shop.itemRoot.Select(r => New<SpriteRenderer>("Image", r)).ToArray();
        shop.itemPrice = shop.itemRoot.Select(r => New<TextMeshPro>("Price", r)).ToArray();
        for (int i = 0; i < 4; i++)
        {
            shop.itemRoot[i].SetParent(shop.transform);
            shop.itemRoot[i].localPosition = new Vector3(i * 2 - 3, 0);
            shop.itemImage[i].transform.localPosition = new Vector3(0, 0.5f);
        }
        var room = Room<TilemapShopRoom>(3, TilemapRoomType.TilemapRoomType_Shop);
        room.Setup(shop);
        EngineHost.Frame();
        Touch(room);

        var prices = new Dictionary<string, int> { ["aid_01"] = 50, ["aid_02"] = 25, ["armor"] = 40, ["ammo_01"] = 50, ["ammo_02"] = 50, ["key"] = 75 };
        // Each slot's last child is the good the shop placed there.
        var goods = shop.itemRoot.Select(r => r.GetChild(r.childCount - 1).GetComponent<ItemPicker>()).ToArray();
        Assert.Equal(4, goods.Select(g => g.Item.ItemID).Distinct().Count());
        // Every good shows its own price and icon in its slot, and its picker object stays hidden
        // while it is on sale.
        Assert.All(Enumerable.Range(0, 4), i => Assert.True(prices[goods[i].Item.ItemID].ToString() == shop.itemPrice[i].text
            && goods[i].Item.Icon == shop.itemImage[i].sprite && !goods[i].gameObject.activeSelf));

        // One unit below slot 2, the hero is nearest to that slot, and after 30 frames only that
        // image has risen from 0.5 to 1.
        hero.transform.position = shop.itemRoot[2].position + Vector3.down;
        Touch(shop);
        EngineHost.Frames(30);
        Assert.Equal(new[] { 0.5f, 0.5f, 1f, 0.5f }, shop.itemImage.Select(s => s.transform.localPosition.y));

        // Too few coins: nothing is sold.
        Inventory main = hero.CharacterInventory.MainInventory;
        // 20 coins is below every price in the table, the lowest being 25.
        main.AddItem(Resources.Load<InventoryItem>("Data/data_item_coin"), 20);
        MMGameEvent.Trigger("PickUp");
        Assert.True(shop.itemRoot[2].gameObject.activeSelf);
        Assert.Equal(20, main.GetQuantity("coin"));

        // With 100 coins, the nearest good's price is paid. Its slot is hidden, and the good
        // itself appears 2.5 below the slot.
        main.AddItem(Resources.Load<InventoryItem>("Data/data_item_coin"), 80);
        MMGameEvent.Trigger("PickUp");
        Assert.Equal(100 - prices[goods[2].Item.ItemID], main.GetQuantity("coin"));
        Assert.False(shop.itemRoot[2].gameObject.activeSelf);
        Assert.True(goods[2].gameObject.activeInHierarchy);
        Assert.Equal(shop.itemRoot[2].position + Vector3.down * 2.5f, goods[2].transform.position);
    }
}
