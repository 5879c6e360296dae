using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GameConfig;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// Job 1 of issue 7: scene_game generates a floor on "GenerateMap" (LevelManager.Start sends it).
public class FloorTests : GameTest
{
    class MiniMapProbe : BaseViewAction
    {
        public object[] Data;
        public override void HandleNotification(NotificationData data) { Data = data.Data; }
    }

    static GameObject Prefab(Transform holder, string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(holder);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    static Tilemap Map(GameObject parent, string name)
    {
        return Prefab(parent.transform, name, typeof(Tilemap)).GetComponent<Tilemap>();
    }

    static T[] Six<T>(T item) => Enumerable.Repeat(item, 6).ToArray();

    // What scene_game holds, with placeholder tiles and prefabs (the prefabs sit under an inactive holder).
    static void BuildGameScene()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Prefab(camera.transform, "Background", typeof(MeshRenderer));
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var hero = Prefab(prefabs, "Hero", typeof(Character)).GetComponent<Character>();
        hero.CharacterType = Character.CharacterTypes.Player;
        var level = new GameObject("LevelManager");
        level.AddComponent<BoxCollider>();
        level.AddComponent<LevelManager>().PlayerPrefabs = new[] { hero };

        var root = new GameObject("TilemapManager");
        foreach (string child in new[] { "Enemies", "Props", "Rooms", "Doors", "DestructibleObjects" })
            new GameObject(child).transform.SetParent(root.transform);
        var m = root.AddComponent<TilemapManager>();
        m.groundTilemap = Map(root, "Ground");
        m.groundDecorationTilemap = Map(root, "GroundDecoration");
        m.specialTerrainTilemap = Map(root, "SpecialTerrain");
        m.topWallTilemap = Map(root, "TopWall");
        m.bottomWallTilemap = Map(root, "BottomWall");
        m.bottomWallTilemap.gameObject.AddComponent<TilemapCollider2D>().usedByComposite = true;
        m.bottomWallTilemap.gameObject.AddComponent<CompositeCollider2D>();
        m.bottomWallTilemap.gameObject.AddComponent<SFPolygon>();
        m.wallDecorationTilemap = Map(root, "WallDecoration");
        m.holesTilemap = Map(root, "Holes");
        m.wallsShadowTilemap = Map(root, "WallsShadow");
        m.wallsShadowTilemap.gameObject.AddComponent<MMTilemapShadow>().ReferenceTilemap = m.bottomWallTilemap;
        m.groundTilebase1 = m.groundTilebase2 = m.groundTilebase3 = m.groundTilebase4 = m.groundTilebase5 = m.groundTilebase6 = new TileBase[] { new Tile { name = "ground" } };
        m.bottomWallTilebase = Six<TileBase>(new Tile { name = "bottomwall" });
        m.topWallTilebase = Six<TileBase>(new Tile { name = "topwall" });
        m.wallDecorationTilebase = Six<TileBase>(new Tile { name = "walldecoration" });
        m.InitialSpawnPoint = new GameObject("InitialSpawnPoint").AddComponent<CheckPoint>();
        m.BossPrefabs = Six(Prefab(prefabs, "Boss", typeof(Character)).GetComponent<Character>());
        m.HorizontalDoors = Six(Prefab(prefabs, "HorizontalDoor", typeof(BoxCollider2D), typeof(KeyOperatedZone)));
        m.VerticalDoors = Six(Prefab(prefabs, "VerticalDoor", typeof(BoxCollider2D), typeof(KeyOperatedZone)));
        m.RoomMask = Prefab(prefabs, "RoomMask", typeof(SpriteRenderer), typeof(FxRoomMask));
        m.Portal = Prefab(prefabs, "Portal", typeof(Portal));
        m.ArtifactChest = Prefab(prefabs, "ArtifactChest");
        m.CoinChest = Prefab(prefabs, "CoinChest");
        m.WeaponChest = Enumerable.Range(1, 5).Select(i => Prefab(prefabs, "WeaponChest" + i, typeof(KeyOperatedWeaponChest))).ToArray();
        m.ShopProp = Prefab(prefabs, "Shop", typeof(PropShop));
        m.DestructibleObject = new[] { Prefab(prefabs, "Barrel") };
        m.WallDecorationObjects = Six(Prefab(prefabs, "WallDecoration"));
        m.LevelCountPerScene = 3;
        m.maxWidth = m.maxHeight = 24;
        m.minWidth = m.minHeight = 10;
        m.randomFactorAA = m.randomFactorAB = 40;
        m.randomFactorAD = 30;
        m.battleRoomCount = 4;
        m.specialRoomCount = 5;
        m.roomOffset = 4;
        m.destructibleObjectsRatio = 3;
    }

    TilemapManager LoadFloor(int currentLevel, MiniMapProbe probe)
    {
        string streaming = Path.Combine(DataPath, "StreamingAssets");
        Directory.CreateDirectory(streaming);
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", streaming);
        using (FileStream file = File.Create(Path.Combine(streaming, "tilemap.data")))
            new BinaryFormatter().Serialize(file, new TilemapDatas[] { new TilemapDatas() });
        ES3.Save("CharacterId", 1);
        ES3.Save("CurrentWorld", 1);
        ES3.Save("CurrentLevel", currentLevel);
        ES3.Save("FreeSpaceEssenceDay", -1);
        foreach (string key in Datas.TemporaryWeaponActived) ES3.Save(key, false);
        GameManager.NewGame = false;
        Singleton<UINotify>.Get().RegisterObserver(UIEvent.GenerateMiniMap, probe);
        EngineHost.AddScene("scene_game", BuildGameScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_game");
        EngineHost.Frames(5);
        return TilemapManager.Instance;
    }

    [Theory]
    [InlineData(1, 7)]
    [InlineData(3, 42)]
    public void GenerateMapBuildsAWalledJoinedFloor(int currentLevel, int seed)
    {
        UnityEngine.Random.InitState(seed);
        var probe = new MiniMapProbe();
        TilemapManager m = LoadFloor(currentLevel, probe);
        bool bossLevel = currentLevel % m.LevelCountPerScene == 0;

        Assert.NotNull(probe.Data);
        var rects = (List<Vector2Int>)probe.Data[3];
        var paths = (List<Vector2Int>)probe.Data[4];
        int spawn = (int)probe.Data[5];
        Assert.Equal(m.battleRoomCount + (bossLevel ? 1 : m.specialRoomCount) + 2, rects.Count);
        Assert.Equal(rects.Count, rects.Distinct().Count());
        Assert.Equal(rects.Count - 1, paths.Count);

        // Every room is reachable from the spawn room through the paths, which join grid neighbours.
        var reached = new HashSet<int> { spawn };
        for (bool grew = true; grew;)
        {
            grew = false;
            foreach (Vector2Int p in paths)
            {
                Assert.Equal(1, Math.Abs(rects[p.x].x - rects[p.y].x) + Math.Abs(rects[p.x].y - rects[p.y].y));
                if (reached.Contains(p.x) != reached.Contains(p.y)) { reached.Add(p.x); reached.Add(p.y); grew = true; }
            }
        }
        Assert.Equal(rects.Count, reached.Count);

        // Walking the ground from the spawn point never steps into the void, and covers every room's inside.
        Tilemap ground = m.groundTilemap, wall = m.bottomWallTilemap;
        Func<Vector3Int, bool> free = c => ground.HasTile(c) && !wall.HasTile(c);
        Vector3 spawnPos = m.InitialSpawnPoint.transform.position;
        Assert.Equal(m.GetRoomPos(spawn), spawnPos);
        Assert.Equal(spawnPos, LevelManager.Instance.Players[0].transform.position);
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
            int x0 = rects[i].x * (m.maxWidth + m.roomOffset) + (m.maxWidth - w) / 2;
            int y0 = rects[i].y * (m.maxHeight + m.roomOffset) + (m.maxHeight - h) / 2;
            for (int x = x0 + 1; x < x0 + w - 1; x++)
                for (int y = y0 + 1; y < y0 + h - 1; y++)
                    Assert.Contains(new Vector3Int(x, y, 0), walked);
            Assert.True(bounds.Contains(new Vector3(x0, y0)) && bounds.Contains(new Vector3(x0 + w, y0 + h)));
        }

        // Top walls cover the bottom walls; the shadow outline is read from the wall composite.
        foreach (Vector3Int c in wall.cellBounds.allPositionsWithin)
            if (wall.HasTile(c)) Assert.True(m.topWallTilemap.HasTile(c));
        Assert.NotEmpty(wall.GetComponent<SFPolygon>().verts);

        // Doors on both ends of every path touching a battle, boss or challenge room, on open ground.
        var rooms = m.transform.Find("Rooms").GetComponentsInChildren<TilemapRoom>().ToDictionary(r => r.index);
        Func<int, bool> hasDoors = i => i < m.battleRoomCount || rooms[i].tilemapRoomType == TilemapRoomType.TilemapRoomType_Boss
            || rooms[i].tilemapRoomType == TilemapRoomType.TilemapRoomType_Challenge;
        KeyOperatedZone[] doors = m.transform.Find("Doors").GetComponentsInChildren<KeyOperatedZone>();
        Assert.Equal(paths.Sum(p => (hasDoors(p.x) ? 1 : 0) + (hasDoors(p.y) ? 1 : 0)), doors.Length);
        Assert.All(doors, d => Assert.True(free(Vector3Int.FloorToInt(d.transform.position))));
        m.LockDoors(0);
        Assert.Equal(paths.Count(p => p.x == 0 || p.y == 0), doors.Count(d => d.Locked));
        Assert.Equal(m.battleRoomCount, m.BattleRooms.Count);
        Assert.Equal(bossLevel, rooms.Values.Any(r => r.tilemapRoomType == TilemapRoomType.TilemapRoomType_Boss));
        Assert.Equal(bossLevel, LevelManager.Instance.Boss != null);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Portal>());
    }
}
