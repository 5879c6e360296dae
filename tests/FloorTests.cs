/*
 * Tests the random floor generator of scene_game and the HUD minimap that follows the hero.
 * BuildGameScene builds the scene in code from placeholder tiles and prefabs. LoadFloor runs the
 * first scene and App, writes save values, loads scene_game and steps frames until the floor and
 * HUD exist. Each test then reads TilemapManager.Instance and LevelManager.Instance. Tests share
 * the ES3 store, the global UnityEngine.Random state and the static InputManager.InputBlock, so a
 * seed must be set before LoadFloor for a fixed layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GameConfig;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

// scene_game generates a floor on "GenerateMap" (LevelManager.Start sends it), the HUD's minimap follows the hero.
public class FloorTests : GameTest
{
    /// <summary>
    /// Creates a named child of parent that carries a Tilemap, and returns that component.
    /// </summary>
    static Tilemap Map(GameObject parent, string name)
    {
        return Make(name, parent.transform, typeof(Tilemap)).GetComponent<Tilemap>();
    }

    /// <summary>
    /// Repeats one reference six times, so all six slots share a single object. BossPrefabs, for
    /// example, holds the same boss Character six times.
    /// </summary>
    static T[] Six<T>(T item) => Enumerable.Repeat(item, 6).ToArray();

    // What scene_game holds, with placeholder tiles and prefabs (the prefabs sit under an inactive holder).
    static void BuildGameScene()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        new GameObject("MainInventory").AddComponent<Inventory>();
        // Two empty slots give the weapon inventory room for exactly two weapons, which the
        // weapon-switch tests rely on.
        new GameObject("WeaponInventory").AddComponent<Inventory>().Content = new InventoryItem[2];
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Make("Background", camera.transform, typeof(MeshRenderer));
        Transform prefabs = new GameObject("Prefabs").transform;
        // The holder is deactivated before any prefab is added under it, so the prefab components
        // never wake in place; only their clones run.
        prefabs.gameObject.SetActive(false);
        var hero = Make("Hero", prefabs, typeof(BoxCollider2D), typeof(Character)).GetComponent<Character>();
        hero.CharacterType = Character.CharacterTypes.Player;
        hero.Data = new CharacterData { Icon = new Sprite() };
        // The inventory starts before the weapon handler, which then has no attachment set yet.
        hero.gameObject.AddComponent<CharacterInventory>().AutoEquipWeaponOnStart = Resources.Load<InventoryWeapon>("Data/data_weapon_02_01");
        hero.gameObject.AddComponent<CharacterHandleWeapon>().InitialWeapon = Make("Gun", hero.transform, typeof(Weapon)).GetComponent<Weapon>();
        var level = new GameObject("LevelManager");
        level.AddComponent<BoxCollider>();
        // LevelManager spawns the player from this inactive hero prefab, not from a live object.
        level.AddComponent<LevelManager>().PlayerPrefabs = new[] { hero };

        var root = new GameObject("TilemapManager");
        // Later code looks these children up by name (Rooms, Doors, Props, DestructibleObjects),
        // so the names must match exactly.
        foreach (string child in new[] { "Enemies", "Props", "Rooms", "Doors", "DestructibleObjects" })
            new GameObject(child).transform.SetParent(root.transform);
        var m = root.AddComponent<TilemapManager>();
        m.groundTilemap = Map(root, "Ground");
        m.groundDecorationTilemap = Map(root, "GroundDecoration");
        m.specialTerrainTilemap = Map(root, "SpecialTerrain");
        m.topWallTilemap = Map(root, "TopWall");
        m.bottomWallTilemap = Map(root, "BottomWall");
        // The composite merges the wall tiles into one collider shape. The test reads the
        // SFPolygon outline back from that shape.
        m.bottomWallTilemap.gameObject.AddComponent<TilemapCollider2D>().usedByComposite = true;
        m.bottomWallTilemap.gameObject.AddComponent<CompositeCollider2D>();
        m.bottomWallTilemap.gameObject.AddComponent<SFPolygon>();
        m.wallDecorationTilemap = Map(root, "WallDecoration");
        m.holesTilemap = Map(root, "Holes");
        m.wallsShadowTilemap = Map(root, "WallsShadow");
        // The shadow is drawn from the bottom wall tilemap, not from the shadow tilemap itself.
        m.wallsShadowTilemap.gameObject.AddComponent<MMTilemapShadow>().ReferenceTilemap = m.bottomWallTilemap;
        // All six ground sets share one array holding one tile.
        m.groundTilebase1 = m.groundTilebase2 = m.groundTilebase3 = m.groundTilebase4 = m.groundTilebase5 = m.groundTilebase6 = new TileBase[] { new Tile { name = "ground" } };
        m.bottomWallTilebase = Six<TileBase>(new Tile { name = "bottomwall" });
        m.topWallTilebase = Six<TileBase>(new Tile { name = "topwall" });
        m.wallDecorationTilebase = Six<TileBase>(new Tile { name = "walldecoration" });
        m.InitialSpawnPoint = new GameObject("InitialSpawnPoint").AddComponent<CheckPoint>();
        m.BossPrefabs = Six(Make("Boss", prefabs, typeof(Character)).GetComponent<Character>());
        m.HorizontalDoors = Six(Make("HorizontalDoor", prefabs, typeof(BoxCollider2D), typeof(KeyOperatedZone)));
        m.VerticalDoors = Six(Make("VerticalDoor", prefabs, typeof(BoxCollider2D), typeof(KeyOperatedZone)));
        m.RoomMask = Make("RoomMask", prefabs, typeof(SpriteRenderer), typeof(FxRoomMask));
        m.Portal = Make("Portal", prefabs, typeof(Portal));
        m.ArtifactChest = Make("ArtifactChest", prefabs);
        m.CoinChest = Make("CoinChest", prefabs);
        // Five chests named WeaponChest1 to WeaponChest5. The digit is the quality tier, and the
        // chest test expects a clone named after it.
        m.WeaponChest = Enumerable.Range(1, 5).Select(i => Make("WeaponChest" + i, prefabs, typeof(BoxCollider2D), typeof(KeyOperatedZone), typeof(KeyOperatedWeaponChest))).ToArray();
        // Each chest requires a key, so touching one with no key in the inventory drops nothing.
        foreach (GameObject chest in m.WeaponChest) chest.GetComponent<KeyOperatedZone>().RequiresKey = true;
        m.ShopProp = Make("Shop", prefabs, typeof(PropShop));
        m.DestructibleObject = new[] { Make("Barrel", prefabs) };
        m.WallDecorationObjects = Six(Make("WallDecoration", prefabs));
        // With 3, a level is a boss level when level % 3 == 0. So level 3 is a boss level and
        // level 1 is not.
        m.LevelCountPerScene = 3;
        // Rooms are at most 24 tiles wide and high. Together with roomOffset 4, one grid step is
        // 28 tiles, which gives the 28 and 12 used in the CheckPoint test.
        m.maxWidth = m.maxHeight = 24;
        m.minWidth = m.minHeight = 10;
        m.randomFactorAA = m.randomFactorAB = 40;
        m.randomFactorAD = 30;
        // The test expects 4 battle + 5 special + 2 rooms = 11 on a normal floor, and 4 + 1 + 2 =
        // 7 on a boss floor.
        m.battleRoomCount = 4;
        m.specialRoomCount = 5;
        m.roomOffset = 4;
        m.destructibleObjectsRatio = 3;
    }

    // The first scene (UIRoot, App), then scene_game; LevelManager.Start opens the HUD.
    TilemapManager LoadFloor(int currentLevel = 1, Action saves = null)
    {
        BuildFirstScene();
        Singleton<App>.Get().Start();
        // Saves are written after App.Start and before the scene loads, so the scene reads them
        // during its own Start.
        saves?.Invoke();
        ES3.Save("CurrentLevel", currentLevel);
        GameManager.NewGame = false;
        EngineHost.AddScene("scene_game", BuildGameScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_game");
        // Five frames let the Start methods run and the GenerateMap message build the floor and
        // the HUD before the singleton is read.
        EngineHost.Frames(5);
        return TilemapManager.Instance;
    }

    static T[] MiniMap<T>() where T : Component
    {
        Transform maps = UnityEngine.Object.FindObjectOfType<GameView>().transform.Find("topright/minimap/mapmask/maps");
        // Room and path views are siblings in one container. Filtering by component type splits
        // them while keeping sibling order, and the tests treat that order as the room index or
        // path index.
        return Enumerable.Range(0, maps.childCount).Select(i => maps.GetChild(i).GetComponent<T>()).Where(v => v != null).ToArray();
    }

    /// <summary>
    /// A room view counts as the current location when its bg/active child is active.
    /// </summary>
    static bool Located(RoomView view) => view.transform.Find("bg/active").gameObject.activeSelf;

    [Theory]
    [InlineData(1, 7)]
    [InlineData(3, 42)]
    public void GenerateMapBuildsAWalledJoinedFloor(int currentLevel, int seed)
    {
        // The seed fixes the layout. Case (1, 7) checks a normal floor and case (3, 42) checks a
        // boss floor.
        UnityEngine.Random.InitState(seed);
        TilemapManager m = LoadFloor(currentLevel);
        bool bossLevel = currentLevel % m.LevelCountPerScene == 0;

        // The HUD is open and GenerateMiniMap drew a view per room and per path, the spawn room located.
        List<Vector2Int> rects = m.rectangleMatrix, paths = m.pathMatrix;
        RoomView[] roomViews = MiniMap<RoomView>();
        Assert.Equal(rects.Count, roomViews.Length);
        Assert.Equal(paths.Count, MiniMap<PathView>().Length);
        int spawn = Array.FindIndex(roomViews, Located);
        // Each room view sits at its grid cell times 53 in local space. For example, cell (2, -1)
        // goes to (106, -53).
        Assert.Equal(new Vector3(rects[spawn].x * 53, rects[spawn].y * 53), roomViews[spawn].transform.localPosition);
        Assert.Equal(m.battleRoomCount + (bossLevel ? 1 : m.specialRoomCount) + 2, rects.Count);
        // Distinct cells, count minus one paths, and full reachability together mean the paths
        // form a tree over the rooms.
        Assert.Equal(rects.Count, rects.Distinct().Count());
        Assert.Equal(rects.Count - 1, paths.Count);

        // Every room is reachable from the spawn room through the paths, which join grid neighbours.
        var reached = new HashSet<int> { spawn };
        // Repeated passes over the paths add both ends of any path that has exactly one end
        // reached. The loop stops after a pass that adds nothing.
        for (bool grew = true; grew;)
        {
            grew = false;
            foreach (Vector2Int p in paths)
            {
                // Manhattan distance 1 means every path joins two rooms that are side by side on
                // the grid.
                Assert.Equal(1, Math.Abs(rects[p.x].x - rects[p.y].x) + Math.Abs(rects[p.x].y - rects[p.y].y));
                if (reached.Contains(p.x) != reached.Contains(p.y)) { reached.Add(p.x); reached.Add(p.y); grew = true; }
            }
        }
        Assert.Equal(rects.Count, reached.Count);

        // Walking the ground from the spawn point never steps into the void, and covers every room's inside.
        Tilemap ground = m.groundTilemap, wall = m.bottomWallTilemap;
        // A free cell has ground and no bottom wall.
        Func<Vector3Int, bool> free = c => ground.HasTile(c) && !wall.HasTile(c);
        Vector3 spawnPos = m.InitialSpawnPoint.transform.position;
        Assert.Equal(m.GetRoomPos(spawn), spawnPos);
        Assert.Equal(spawnPos, LevelManager.Instance.Players[0].transform.position);
        // Breadth-first walk from the spawn cell. Each neighbour must be free or wall, so no
        // ground cell borders an empty cell.
        var walked = new HashSet<Vector3Int> { Vector3Int.FloorToInt(spawnPos) };
        var queue = new Queue<Vector3Int>(walked);
        while (queue.Count > 0)
        {
            Vector3Int c = queue.Dequeue();
            Assert.True(free(c));
            foreach (Vector3Int n in new[] { c + Vector3Int.right, c + Vector3Int.left, c + Vector3Int.up, c + Vector3Int.down })
            {
                if (free(n)) { if (walked.Add(n)) queue.Enqueue(n); }
                else Assert.True(wall.HasTile(n), "void next to ground at " + n);
            }
        }
        Bounds bounds = LevelManager.Instance.LevelBounds;
        for (int i = 0; i < rects.Count; i++)
        {
            int w = m.widthList[i], h = m.heightList[i];
            // The room is centred in its 24-tile slot. For grid x 1 and width 10: 1 * 28 + (24 -
            // 10) / 2 = 35.
            int x0 = rects[i].x * (m.maxWidth + m.roomOffset) + (m.maxWidth - w) / 2;
            int y0 = rects[i].y * (m.maxHeight + m.roomOffset) + (m.maxHeight - h) / 2;
            // Only the inside is checked; the one-tile border ring is skipped.
            for (int x = x0 + 1; x < x0 + w - 1; x++)
                for (int y = y0 + 1; y < y0 + h - 1; y++)
                    Assert.Contains(new Vector3Int(x, y, 0), walked);
            // Both the bottom-left and top-right corners of every room must fall inside the level
            // bounds.
            Assert.True(bounds.Contains(new Vector3(x0, y0)) && bounds.Contains(new Vector3(x0 + w, y0 + h)));
        }

        // Top walls cover the bottom walls; the shadow outline is read from the wall composite.
        foreach (Vector3Int c in wall.cellBounds.allPositionsWithin)
            if (wall.HasTile(c)) Assert.True(m.topWallTilemap.HasTile(c));
        Assert.NotEmpty(wall.GetComponent<SFPolygon>().verts);

        // Doors on both ends of every path touching a battle, boss or challenge room, on open ground.
        var rooms = m.transform.Find("Rooms").GetComponentsInChildren<TilemapRoom>().ToDictionary(r => r.index);
        // Indices below battleRoomCount are battle rooms. Boss and challenge rooms also get doors.
        Func<int, bool> hasDoors = i => i < m.battleRoomCount || rooms[i].tilemapRoomType == TilemapRoomType.TilemapRoomType_Boss
            || rooms[i].tilemapRoomType == TilemapRoomType.TilemapRoomType_Challenge;
        KeyOperatedZone[] doors = m.transform.Find("Doors").GetComponentsInChildren<KeyOperatedZone>();
        // A path gets one door for each end that bears doors. A path from a battle room to a boss
        // room counts 2; a path from a battle room to a shop counts 1.
        Assert.Equal(paths.Sum(p => (hasDoors(p.x) ? 1 : 0) + (hasDoors(p.y) ? 1 : 0)), doors.Length);
        Assert.All(doors, d => Assert.True(free(Vector3Int.FloorToInt(d.transform.position))));
        Assert.Equal(m.battleRoomCount, m.BattleRooms.Count);
        Assert.Equal(bossLevel, rooms.Values.Any(r => r.tilemapRoomType == TilemapRoomType.TilemapRoomType_Boss));
        Assert.Equal(bossLevel, LevelManager.Instance.Boss != null);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Portal>());
    }

    /// <summary>
    /// Paths and rooms both sit under Rooms and share index numbers, so the TilemapPath subtype
    /// decides which one matches.
    /// </summary>
    static TilemapTerrain Terrain(TilemapManager m, bool path, int index) => m.transform.Find("Rooms")
        .GetComponentsInChildren<TilemapTerrain>().Single(t => t.index == index && (t is TilemapPath) == path);

    [Fact]
    public void EnteringPathsAndRoomsMovesTheMiniMapAndASpecialRoomShowsItsGuideOnce()
    {
        TilemapManager m = LoadFloor();
        // InputBlock is static and may still be set from earlier loading, so it is cleared before
        // checking that the guide sets it.
        InputManager.InputBlock = false;
        RoomView[] rooms = MiniMap<RoomView>();
        PathView[] paths = MiniMap<PathView>();
        Transform maps = rooms[0].transform.parent, guide = UnityEngine.Object.FindObjectOfType<GameView>().transform.Find("guide");
        Character hero = LevelManager.Instance.Players[0];
        int spawn = Array.FindIndex(rooms, Located);
        // At the start only the spawn room's view is shown.
        Assert.Equal(1, rooms.Count(r => r.gameObject.activeSelf));

        // A path into a special room (not the shop, which opens its goods).
        int p = m.pathMatrix.FindIndex(v => ((TilemapRoom)Terrain(m, false, v.y)).tilemapRoomType > TilemapRoomType.TilemapRoomType_Challenge
            && ((TilemapRoom)Terrain(m, false, v.y)).tilemapRoomType != TilemapRoomType.TilemapRoomType_Shop);
        int special = m.pathMatrix[p].y;
        // Substring(16) removes the 16-character "TilemapRoomType_" prefix. For example,
        // TilemapRoomType_Shop becomes "shop", the name of the guide page.
        string page = ((TilemapRoom)Terrain(m, false, special)).tilemapRoomType.ToString().Substring(16).ToLower();

        // Entering a path marks it as the current location, shows both end rooms and clears the
        // spawn room's marker.
        Touch(Terrain(m, true, p), hero);
        Assert.Equal(UIConstants.Color_UI_Minimap_CurrentLocation, paths[p].transform.Find("bg").GetComponent<Image>().color);
        Assert.True(rooms[m.pathMatrix[p].x].gameObject.activeSelf && rooms[special].gameObject.activeSelf);
        Assert.False(Located(rooms[spawn]));

        // Something else than the hero (an enemy) changes nothing.
        var enemy = new GameObject("Enemy");
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<Character>();
        // A non-hero collider enters the room, and the marker must not move.
        Touch(Terrain(m, false, special), enemy.transform);
        Assert.False(Located(rooms[special]));

        Touch(Terrain(m, false, special), hero);
        // Forty frames let the minimap slide and the guide open.
        EngineHost.Frames(40);
        Assert.True(Located(rooms[special]));
        Assert.Equal(UIConstants.Color_UI_Minimap_Explored, paths[p].transform.Find("bg").GetComponent<Image>().color);
        // The maps container moves by the negative of the room's position, which centres the
        // entered room.
        Assert.Equal(-rooms[special].transform.localPosition, maps.localPosition);
        Assert.All(m.pathMatrix.Select((v, i) => (v, i)).Where(e => e.v.x == special || e.v.y == special), e => Assert.True(paths[e.i].gameObject.activeSelf));
        Assert.True(guide.Find(page).gameObject.activeSelf);
        // The save key is the page name capitalised plus "Guide". This flag is what stops the
        // guide showing a second time.
        Assert.True(ES3.Load<bool>(char.ToUpper(page[0]) + page.Substring(1) + "Guide"));
        Assert.True(InputManager.InputBlock);

        // The next button closes the page and releases the input block.
        guide.Find(page + "/btnnext").GetComponent<Button>().onClick.Invoke();
        Assert.False(guide.Find(page).gameObject.activeSelf);
        Assert.False(InputManager.InputBlock);
        // Leaving and entering again marks the room, but the saved flag keeps the guide shut.
        Touch(Terrain(m, true, p), hero);
        Touch(Terrain(m, false, special), hero);
        Assert.True(Located(rooms[special]));
        Assert.False(guide.Find(page).gameObject.activeSelf);
    }

    [Fact]
    public void LockDoorsFadesTheRoomMaskAndLocksItsDoorsUnlockDoorsOpensThem()
    {
        TilemapManager m = LoadFloor();
        KeyOperatedZone[] doors = m.transform.Find("Doors").GetComponentsInChildren<KeyOperatedZone>();
        int challenge = m.transform.Find("Rooms").GetComponentsInChildren<TilemapRoom>()
            .Single(r => r.tilemapRoomType == TilemapRoomType.TilemapRoomType_Challenge).index;
        // Battle room 0 by its own index, the challenge room under battleRoomCount + 1.
        foreach ((int room, int slot) in new[] { (0, 0), (challenge, m.battleRoomCount + 1) })
        {
            m.LockDoors(slot);
            // Every path touching the room gives exactly one door that is locked and closed.
            Assert.Equal(m.pathMatrix.Count(v => v.x == room || v.y == room), doors.Count(d => d.Locked && d.Closed));
            // After the fade the room's mask is inactive, while another room's mask (slot 1) stays
            // active.
            EngineHost.Frames(40);
            Assert.False(m.RoomMasks[slot].gameObject.activeSelf);
            Assert.True(m.RoomMasks[1].gameObject.activeSelf);
            m.UnlockDoors(slot);
            // Unlocking one room opens every door again.
            Assert.DoesNotContain(doors, d => d.Locked || d.Closed);
        }
    }

    [Fact]
    public void CheckPointTakesFreeGroundOnlyAndGetRoomPosIsTheRoomCentre()
    {
        TilemapManager m = LoadFloor();
        // Room centre = grid cell * 28 + 12. For example, cell (2, 1) gives (68, 40).
        for (int i = 0; i < m.rectangleMatrix.Count; i++)
            Assert.Equal(new Vector3(m.rectangleMatrix[i].x * 28 + 12, m.rectangleMatrix[i].y * 28 + 12), m.GetRoomPos(i));

        // A barrel in a battle room: its cell is ground, but taken for that room.
        Transform barrel = m.transform.Find("DestructibleObjects").GetChild(0);
        Vector3Int cell = Vector3Int.FloorToInt(barrel.position);
        // The barrel lies within 12 tiles of exactly one battle-room centre, so it is inside that
        // room's 24-tile slot.
        int room = Enumerable.Range(0, m.battleRoomCount).Single(i => Mathf.Abs(m.GetRoomPos(i).x - barrel.position.x) < 12
            && Mathf.Abs(m.GetRoomPos(i).y - barrel.position.y) < 12);
        Assert.True(m.CheckPoint(cell));
        Assert.False(m.CheckPoint(room, cell));
        // An index with no room record does not count the barrel, so the cell is free.
        Assert.True(m.CheckPoint(99, cell));

        Vector3Int centre = Vector3Int.FloorToInt(m.GetRoomPos(room));
        // Bottom-left corner of the room's tiles. That cell is wall, and the diagonal cell outside
        // it is void.
        Vector3Int corner = new Vector3Int(centre.x - 12 + (24 - m.widthList[room]) / 2, centre.y - 12 + (24 - m.heightList[room]) / 2, 0);
        Assert.True(m.CheckPoint(room, centre));
        Assert.False(m.CheckPoint(corner));
        Assert.False(m.CheckPoint(corner - new Vector3Int(1, 1, 0)));
        // A hole on ground makes the cell not free.
        m.holesTilemap.SetTile(centre, new Tile());
        Assert.False(m.CheckPoint(centre));
        // A special-terrain tile makes even a void cell count as free.
        m.specialTerrainTilemap.SetTile(corner - new Vector3Int(1, 1, 0), new Tile());
        Assert.True(m.CheckPoint(corner - new Vector3Int(1, 1, 0)));
    }

    [Fact]
    public void WeaponChestQualityFollowsTheCumulativeTableAndPicksTheChestByQuality()
    {
        TilemapManager m = LoadFloor();
        Transform props = m.transform.Find("Props");
        var tiers = new HashSet<int>();
        // Seeds are tried until all five tiers have appeared, up to 500 seeds.
        for (int seed = 0; seed < 500 && tiers.Count < 5; seed++)
        {
            UnityEngine.Random.InitState(seed);
            int roll = UnityEngine.Random.Range(0, 100);
            // Cumulative bands: rolls 0–49 give tier 1, 50–79 tier 2, 80–89 tier 3, 90–95 tier 4
            // and 96–99 tier 5. A roll of 85 passes two thresholds and gives tier 3.
            int tier = new[] { 50, 80, 90, 96 }.Count(t => roll >= t) + 1;
            // Reseeding lets the generator draw the same roll, assuming that roll is its first
            // Random.Range(0, 100).
            UnityEngine.Random.InitState(seed);
            m.GenerateWeaponChest(Vector3.zero);
            // The newest child of Props is the chest that was just generated.
            var chest = props.GetChild(props.childCount - 1).GetComponent<KeyOperatedWeaponChest>();
            Assert.Equal("WeaponChest" + tier + "(Clone)", chest.name);
            Assert.Equal(tier, chest.Weapon.Quality);
            Assert.Equal("02_0" + tier, chest.Weapon.ItemID);
            tiers.Add(tier);
        }
        Assert.Equal(5, tiers.Count);
    }

    [Fact]
    public void ATemporaryWeaponPickedUpIsFiredAfterTheSwitchWithItsOwnAmmoAndShownOnTheHudAndPause()
    {
        // The flag is saved through the saves hook, so it is in place before scene_game reads it.
        LoadFloor(1, () => ES3.Save(Datas.TemporaryWeaponActived[1], true));
        Character hero = LevelManager.Instance.Players[0];
        GameView hud = UnityEngine.Object.FindObjectOfType<GameView>();
        Touch(UnityEngine.Object.FindObjectOfType<PickableWeapon>(), hero);
        // The pickup button takes the touched weapon, and secgun then switches to it. A frame
        // after each step lets the events settle.
        Click(hud, "bottomright/pickup");
        EngineHost.Frame();
        Click(hud, "bottomright/secgun");
        EngineHost.Frame();

        Weapon gun = hero.CharacterHandleWeapon.CurrentWeapon;
        Assert.Equal("prefab_weapon_10", gun.name);
        Assert.Equal("UI_gun_10", Part(hud, "bottomright/shoot/shootgunicon").GetComponent<Image>().sprite.name);
        Assert.Equal("5/40", Label(hud, "bottomright/ammo/ammovalue"));
        NovaButton shoot = Part(hud, "bottomright/shoot").GetComponent<NovaButton>();
        // Holding the button for two frames fires one shot, which takes the loaded ammo from 5 to
        // 4.
        shoot.onPointDown();
        EngineHost.Frames(2);
        shoot.onPointUp();
        EngineHost.Frame();
        Assert.Equal("4/40", Label(hud, "bottomright/ammo/ammovalue"));

        Click(hud, "topright/pause");
        PauseView pause = UnityEngine.Object.FindObjectOfType<PauseView>();
        Click(pause, "base2");
        // The pause panel's weapon page must show these five labels in this order.
        Assert.Equal(new[] { "武器10 Lv.1", "10", "0.82秒", "5发", "40发" },
            new[] { "weaponname", "grid/damage/value", "grid/firerate/value", "grid/ammo/value", "grid/maxammo/value" }.Select(p => Label(pause, p)));
    }

    [Fact]
    public void AWeaponChestOpensOnlyWithAKeyAndDropsTheWeaponOfItsTierOnce()
    {
        TilemapManager m = LoadFloor();
        Character hero = LevelManager.Instance.Players[0];
        KeyOperatedWeaponChest chest = m.transform.Find("Props").GetComponentInChildren<KeyOperatedWeaponChest>();
        // Only pickables lying exactly at the chest's position count as its drop.
        Func<InventoryPickableItem[]> drops = () => UnityEngine.Object.FindObjectsOfType<InventoryPickableItem>().Where(p => p.transform.position == chest.transform.position).ToArray();
        Touch(chest.GetComponent<KeyOperatedZone>(), hero);
        Assert.Empty(drops());

        // Two keys and two touches give one drop and one key left, so the chest opens once and
        // uses one key.
        hero.CharacterInventory.MainInventory.AddItem(Resources.Load<InventoryItem>("Data/data_item_key"), 2);
        Touch(chest.GetComponent<KeyOperatedZone>(), hero);
        Touch(chest.GetComponent<KeyOperatedZone>(), hero);
        Assert.Same(chest.Weapon, Assert.Single(drops()).Item);
        Assert.Equal("02_0" + chest.Weapon.Quality, chest.Weapon.ItemID);
        Assert.Equal(1, hero.CharacterInventory.MainInventory.GetQuantity("key"));
    }

    [Fact]
    public void TheChallengeRoomWeaponRewardIsTheNextLevelOfTheCurrentWeapon()
    {
        LoadFloor();
        // A roll of 80 or more gives the weapon.
        UnityEngine.Random.InitState(Enumerable.Range(0, 100).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(0, 100) >= 80; }));
        LevelManager.Instance.SpawnChallengeRoomReward(Vector3.zero);
        InventoryPickableItem drop = UnityEngine.Object.FindObjectOfType<InventoryPickableItem>();
        // The hero starts with data_weapon_02_01, so the next level is data_weapon_02_02.
        Assert.Equal("data_weapon_02_02", drop.Item.name);

        // Picked up, it keeps its own magazine beside level 1 of the same gun.
        Character hero = LevelManager.Instance.Players[0];
        EngineHost.Frame();
        Touch(drop.GetComponent<PickableWeapon>(), hero);
        MMGameEvent.Trigger("PickUp");
        // After the pickup, the first switch selects a weapon whose ammo is set to 3. Switching
        // back shows the other weapon at 12, and switching again finds 3 loaded with a magazine of
        // 14.
        hero.CharacterInventory.SwitchWeapon();
        hero.CharacterHandleWeapon.CurrentWeapon.CurrentAmmoLoaded = 3;
        hero.CharacterInventory.SwitchWeapon();
        Assert.Equal(12, hero.CharacterHandleWeapon.CurrentWeapon.CurrentAmmoLoaded);
        hero.CharacterInventory.SwitchWeapon();
        Assert.Equal((3, 14), (hero.CharacterHandleWeapon.CurrentWeapon.CurrentAmmoLoaded, hero.CharacterHandleWeapon.CurrentWeapon.MagazineSize));
    }
}
