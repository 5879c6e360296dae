/*
 * Builds each level's dungeon on a set of tilemaps and tracks the rooms, doors, paths, masks and
 * props it spawns. GenerateRectangles is the entry point: it clears the old map, picks a type for
 * every room, lays the rooms out on a grid, and carves a path to each room's parent. It then
 * places doors, copies the upper walls, and finally rebuilds the shadows. Room data lives in
 * parallel lists indexed by room index, while doors and masks are filed by door index. Beyond
 * generation, the class spawns enemies, bosses and chests, locks and unlocks room doors, tests
 * cells for free placement, and saves progress through ES3 when a game event asks for it.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;


public partial class TilemapManager : MMSingleton<TilemapManager>, MMEventListener<MMGameEvent>
{
    /// <summary>
    /// Every room whose index is below battleRoomCount, in creation order; GenerateRoom fills it
    /// and Clear empties it.
    /// </summary>
    [Header("刷怪器")]
    [MMReadOnly] public List<TilemapBattleRoom> BattleRooms = new();
    /// <summary>
    /// Door components grouped by door index: a battle room uses its own index, the boss room uses
    /// battleRoomCount and the challenge room uses battleRoomCount + 1. Clear creates six lists, so
    /// every door index used must stay below six.
    /// </summary>
    private List<List<KeyOperatedZone>> Doors = new();
    /// <summary>
    /// One transform per carved path, at the same index as its entry in pathMatrix; GenerateDoors
    /// reads both lists with the same i.
    /// </summary>
    private List<Transform> Paths = new();
    /// <summary>
    /// Fade masks filed by the same door index as Doors; GenerateRoom pads the list with nulls so
    /// that any slot can be assigned directly.
    /// </summary>
    [Header("刷怪器")]
    [MMReadOnly] public List<FxRoomMask> RoomMasks = new();
    /// <summary>
    /// Destructible props grouped by battle room index, six lists after Clear; the two-argument
    /// CheckPoint uses them to reject occupied cells.
    /// </summary>
    private List<List<Transform>> DestructibleObjects = new();

    private List<int> SceneIdArray = new() { 1, 4, 2, 5, 3 };

    /// <summary>
    /// Grid slot of each room, indexed by room index; FindFreeNeighbour reads it to find an empty
    /// neighbouring slot.
    /// </summary>
    [Header("矩形阵列坐标")]
    [MMReadOnly] public List<Vector2Int> rectangleMatrix = new();
    /// <summary>
    /// For each path, x is the room it starts from and y is the room it leads to.
    /// </summary>
    [Header("连接路序列")]
    [MMReadOnly] public List<Vector2Int> pathMatrix = new();

    /// <summary>
    /// Actual room height per room index, recorded after InitRectangle has chosen it.
    /// </summary>
    [Header("高列表")]
    [MMReadOnly] public List<int> heightList = new();

    [Header("宽列表")]
    [MMReadOnly] public List<int> widthList = new();

    /// <summary>
    /// Three parallel lists of nine entries each, read together by a shared index.
    /// </summary>
    private List<int> irregularAreaList = new() { 30, 24, 20, 15, 12, 9, 8, 6, 5 };
    private List<int> irregularHeightList = new() { 5, 4, 4, 3, 3, 3, 2, 2, 2 };
    private List<int> irregularWidthList = new() { 6, 6, 5, 5, 4, 3, 4, 3, 2 };

    [Header("生成的预设障碍组合")]
    [MMReadOnly] public List<int> randomObstacleIdList = new();
    private List<string> specialObstacleList = new() { "01", "02", "04", "05", "06", "12", "16", "34", "35", "36", "56", "015", "025", "016", "026", "036", "046", "056", "124", "125", "345", "346", "356", "1256" };
    private List<string> ignoreObstacleList = new() { "16", "26", "136", "146", "156", "236", "246", "256", "0156", "0256", "1256", "1346", "1356", "1456", "2346", "2356", "2456" };

    /// <summary>
    /// The grid slot chosen for the next room, written by FindFreeNeighbour as a side effect and
    /// consumed by GenerateRectangles.
    /// </summary>
    private Vector2Int lastRectPos = Vector2Int.zero;
    private Vector3Int startPoint = Vector3Int.zero;
    /// <summary>
    /// Recorded into startPointOffsetList before startPoint is added to it, so startPointList[i] +
    /// startPointOffsetList[i] equals the value this field holds once the add is done, which is the
    /// room's minimum corner.
    /// </summary>
    private Vector3Int startPointOffset = Vector3Int.zero;
    private List<Vector3Int> startPointList = new();
    private List<Vector3Int> startPointOffsetList = new();
    /// <summary>
    /// Room type for each room index, in the order GenerateRectangles builds it: battle rooms, then
    /// special rooms, then the spawn room, then the portal room.
    /// </summary>
    private List<TilemapRoomType> tilemapRoomTypeList = new();

    /// <summary>
    /// 生成门
    /// </summary>
    public void GenerateDoors()
    {
        //左右生成门
        for (int i = 0; i < pathMatrix.Count; ++i)
        {
            // Runs two passes over the same paths: the first places the door on the starting
            // room's wall and the second places the door on the destination room's wall. Paths
            // that touch a transition room (spawn, portal or a non-fighting special room) get no
            // door on that side. direction follows the numbering used by FindFreeNeighbour: 0
            // right, 1 up, 2 left, 3 down.
            GameObject door = null;
            int direction = 0;

            int roomId;

            // A room index at or above battleRoomCount is only given doors when it is the boss or
            // challenge room, which are filed under fixed door indices.
            if (pathMatrix[i].x >= battleRoomCount && tilemapRoomTypeList[pathMatrix[i].x] != TilemapRoomType.TilemapRoomType_Boss &&
                tilemapRoomTypeList[pathMatrix[i].x] != TilemapRoomType.TilemapRoomType_Challenge)
            {
                //过渡房不管
                continue;
            }
            else if (tilemapRoomTypeList[pathMatrix[i].x] == TilemapRoomType.TilemapRoomType_Boss)
            {
                roomId = battleRoomCount;
            }
            else if (tilemapRoomTypeList[pathMatrix[i].x] == TilemapRoomType.TilemapRoomType_Challenge)
            {
                roomId = battleRoomCount + 1;
            }
            else
            {
                roomId = pathMatrix[i].x;
            }

            // Grid offset from the starting room to the destination room, for example (1,0) when
            // the destination lies to the right; it is also stored on the door as DoorDirection.
            var direct = rectangleMatrix[pathMatrix[i].y] - rectangleMatrix[pathMatrix[i].x];
            if (direct == Vector2Int.right)
            {
                direction = 0;
            }
            else if (direct == Vector2Int.up)
            {
                direction = 1;
            }
            else if (direct == Vector2Int.left)
            {
                direction = 2;
            }
            else if (direct == Vector2Int.down)
            {
                direction = 3;
            }

            switch (direction)
            {
                case 0:
                    // The path object sits at the first gap cell, so shifting it back half a cell
                    // puts the door on the from room's wall column. Example: fromWall 21 gives a
                    // path x of 22 and a door at 21.5. The collider offset is then mirrored so
                    // that it points into the room.
                    door = Instantiate(VerticalDoors[CurrentScene], Paths[i].position - Vector3.right * 0.5f, Quaternion.identity);
                    var rightDoorCollider = door.GetComponent<BoxCollider2D>();
                    rightDoorCollider.offset = new Vector2(-rightDoorCollider.offset.x, rightDoorCollider.offset.y);
                    break;
                case 1:
                    // A vertical path's object sits at x = center - 1, so the +1 centres the door
                    // across the four floor cells, and the -0.5 puts it on the wall row.
                    door = Instantiate(HorizontalDoors[CurrentScene], Paths[i].position + Vector3.right - Vector3.up * 0.5f, Quaternion.identity);
                    var topDoorCollider = door.GetComponent<BoxCollider2D>();
                    topDoorCollider.offset = new Vector2(topDoorCollider.offset.x, -topDoorCollider.offset.y);
                    break;
                case 2:
                    door = Instantiate(VerticalDoors[CurrentScene], Paths[i].position + Vector3.right * 0.5f, Quaternion.identity);
                    break;
                case 3:
                    door = Instantiate(HorizontalDoors[CurrentScene], Paths[i].position + Vector3.right - Vector3.up * 0.5f, Quaternion.identity);
                    break;
                default:
                    break;
            }

            door.transform.SetParent(DoorRoot);
            var keyOperatedZone = door.GetComponent<KeyOperatedZone>();
            keyOperatedZone.DoorDirection = direct;
            Doors[roomId].Add(keyOperatedZone);
        }
        //上下生成门
        for (int i = 0; i < pathMatrix.Count; ++i)
        {
            GameObject door = null;
            int direction = 0;

            int roomId;
            if (pathMatrix[i].y >= battleRoomCount && tilemapRoomTypeList[pathMatrix[i].y] != TilemapRoomType.TilemapRoomType_Boss &&
                tilemapRoomTypeList[pathMatrix[i].y] != TilemapRoomType.TilemapRoomType_Challenge)
            {
                //过渡房不管
                continue;
            }
            else if (tilemapRoomTypeList[pathMatrix[i].y] == TilemapRoomType.TilemapRoomType_Boss)
            {
                roomId = battleRoomCount;
            }
            else if (tilemapRoomTypeList[pathMatrix[i].y] == TilemapRoomType.TilemapRoomType_Challenge)
            {
                roomId = battleRoomCount + 1;
            }
            else
            {
                roomId = pathMatrix[i].y;
            }

            // Reversed here so that direct points from the destination room back toward the
            // starting room.
            var direct = rectangleMatrix[pathMatrix[i].x] - rectangleMatrix[pathMatrix[i].y];
            if (direct == Vector2Int.right)
            {
                direction = 0;
            }
            else if (direct == Vector2Int.up)
            {
                direction = 1;
            }
            else if (direct == Vector2Int.left)
            {
                direction = 2;
            }
            else if (direct == Vector2Int.down)
            {
                direction = 3;
            }

            switch (direction)
            {
                case 0:
                    // This time the door must land at the far end of the gap, so the path
                    // collider's length is subtracted too. Example: a leftward path starting at x
                    // 30 with length 8 puts the door at 30 - 0.5 - 8 = 21.5, which is the
                    // destination room's wall column 21.
                    door = Instantiate(VerticalDoors[CurrentScene], Paths[i].position - Vector3.right * 0.5f - Vector3.right * Paths[i].GetComponent<BoxCollider2D>().size.x, Quaternion.identity);
                    var rightDoorCollider = door.GetComponent<BoxCollider2D>();
                    rightDoorCollider.offset = new Vector2(-rightDoorCollider.offset.x, rightDoorCollider.offset.y);
                    break;
                case 1:
                    door = Instantiate(HorizontalDoors[CurrentScene], Paths[i].position + Vector3.right - Vector3.up * 0.5f - Vector3.up * Paths[i].GetComponent<BoxCollider2D>().size.y, Quaternion.identity);
                    var topDoorCollider = door.GetComponent<BoxCollider2D>();
                    topDoorCollider.offset = new Vector2(topDoorCollider.offset.x, -topDoorCollider.offset.y);
                    break;
                case 2:
                    door = Instantiate(VerticalDoors[CurrentScene], Paths[i].position + Vector3.right * 0.5f + Vector3.right * Paths[i].GetComponent<BoxCollider2D>().size.x, Quaternion.identity);
                    break;
                case 3:
                    door = Instantiate(HorizontalDoors[CurrentScene], Paths[i].position + Vector3.right - Vector3.up * 0.5f + Vector3.up * Paths[i].GetComponent<BoxCollider2D>().size.y, Quaternion.identity);
                    break;
                default:
                    break;
            }

            door.transform.SetParent(DoorRoot);
            var keyOperatedZone = door.GetComponent<KeyOperatedZone>();
            keyOperatedZone.DoorDirection = direct;
            Doors[roomId].Add(keyOperatedZone);
        }
    }

    /// <summary>
    /// 生成阴影
    /// </summary>
    public IEnumerator GenerateShadows()
    {
        // The shadow polygon is read from the bottom wall's composite collider one frame later,
        // after the tile edits of this generation pass.
        tilemapShadow.UpdateShadows();
        yield return new WaitForEndOfFrame();

        var tilemapCollider = bottomWallTilemap.GetComponent<TilemapCollider2D>();
        var TilemapShadowPolygon = bottomWallTilemap.GetComponent<SFPolygon>();

        List<Vector2> points = new List<Vector2>();
        // Copies only path index 1 of the composite collider into the shadow polygon's vertices.
        tilemapCollider.composite.GetPath(1, points);
        TilemapShadowPolygon.verts = points.ToArray();

        //颜色渐变
        var bgMaterial = Camera.main.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        bgMaterial.SetColor("_Color1", GameConstants.Color_Gradient_Bg[CurrentScene][0]);
        bgMaterial.SetColor("_Color2", GameConstants.Color_Gradient_Bg[CurrentScene][1]);
    }

    /// <summary>
    /// 生成上墙
    /// </summary>
    public void GenerateTopWallAndDecoration()
    {
        // Gathers every cell of the bottom wall tilemap that holds a tile, and pairs each one with
        // its tile, so both upper maps can be filled in one batch.
        List<Vector3Int> positions = new List<Vector3Int>();

        //遍历整个tilemap
        foreach (Vector3Int individualTilePosition in bottomWallTilemap.cellBounds.allPositionsWithin)
        {
            Vector3Int position = new Vector3Int(individualTilePosition.x, individualTilePosition.y, individualTilePosition.z);

            if (bottomWallTilemap.HasTile(position))
            {
                positions.Add(position);
            }
        }

        Vector3Int[] template = new Vector3Int[positions.Count];
        TileBase[] tileArray = new TileBase[positions.Count];

        int index = 0;
        foreach (Vector3Int p in positions)
        {
            template[index] = p;
            tileArray[index] = bottomWallTilemap.GetTile(p);
            ++index;
        }

        topWallTilemap.ClearAllTiles();
        topWallTilemap.RefreshAllTiles();
        topWallTilemap.size = bottomWallTilemap.size;
        topWallTilemap.origin = bottomWallTilemap.origin;
        topWallTilemap.ResizeBounds();
        // The copy keeps every tile as it was; SwapTile then replaces only the scene's bottom wall
        // tile with the scene's top wall tile, so any other tile stays unchanged.
        topWallTilemap.SetTiles(template, tileArray);
        topWallTilemap.SwapTile(bottomWallTilebase[CurrentScene], topWallTilebase[CurrentScene]);

        wallDecorationTilemap.ClearAllTiles();
        wallDecorationTilemap.RefreshAllTiles();
        wallDecorationTilemap.size = bottomWallTilemap.size;
        wallDecorationTilemap.origin = bottomWallTilemap.origin;
        wallDecorationTilemap.ResizeBounds();
        wallDecorationTilemap.SetTiles(template, tileArray);
        wallDecorationTilemap.SwapTile(bottomWallTilebase[CurrentScene], wallDecorationTilebase[CurrentScene]);

        // Only scene 0 gets decoration objects: each top wall cell has a 2 in 100 chance, from
        // Random.Range(0, 100) < 2.
        if (CurrentScene == 0)
        {
            foreach (Vector3Int individualTilePosition in topWallTilemap.cellBounds.allPositionsWithin)
            {
                Vector3Int position = new Vector3Int(individualTilePosition.x, individualTilePosition.y, individualTilePosition.z);

                if (topWallTilemap.HasTile(position))
                {
                    if (Random.Range(0, 100) < 2)
                    {
                        // Placed at the cell's integer corner, unlike enemies and props, which are
                        // shifted by half a cell.
                        Instantiate(WallDecorationObjects[CurrentScene], position, Quaternion.identity, DestructibleObjectRoot);
                    }
                }
            }
        }

    }

    /// <summary>
    /// 关门
    /// </summary>
    public void LockDoors(int index)
    {
        // index is a door index, not a room index: battle rooms use their own index, while the
        // boss and challenge rooms use battleRoomCount and battleRoomCount + 1. Locking a room
        // also starts the fade of its mask.
        MaskFadeOut(index);
        for(int i = 0; i < Doors[index].Count; ++i)
        {
             Doors[index][i].LockDoor();
        }
    }

    /// <summary>
    /// 开门
    /// </summary>
    public void UnlockDoors(int index)
    {
        for (int i = 0; i < Doors[index].Count; ++i)
        {
            Doors[index][i].UnlockDoor();
        }
    }

    /// <summary>
    /// 隐藏遮罩
    /// </summary>
    /// <param name="index"></param>
    public void MaskFadeOut(int index)
    {
        // RoomMasks must hold a mask at index, which GenerateRoom ensures only for fighting rooms.
        StartCoroutine(RoomMasks[index].MaskFadeOut(maskDirection));
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    public void GenerateEnemy(Vector3 spawnPos, bool isElite, bool needSpawnFx)
    {
        // Moves from a cell corner to the cell centre; because Vector3.one is used, z also rises
        // by 0.5.
        spawnPos += Vector3.one * 0.5f;
        if (needSpawnFx)
        {
            //刷怪时生成特效
            var fx = Singleton<FxManager>.Get().SpawnFx("prefab_fx_enemyspawn", spawnPos);
            // With the effect, the enemy is only created when the effect calls onDelay, so the
            // spawn sound plays before the enemy appears. A random prefab is chosen from all
            // EnemyPrefabs.
            fx.onDelay = () =>
            {
                Character character = Instantiate(EnemyPrefabs[Random.Range(0, EnemyPrefabs.Length)], spawnPos, Quaternion.identity);
                character.transform.SetParent(EnemyRoot);
                // Elite enemies are scaled uniformly by GameConstants.EliteEnemy_BodyType and then
                // switched to elite.
                character.transform.localScale = isElite ? Vector3.one * GameConstants.EliteEnemy_BodyType : Vector3.one;
                if (isElite) character.InitializationToElite();
            };
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Enemy_Spawn);
        }
        else
        {
            Character character = Instantiate(EnemyPrefabs[Random.Range(0, EnemyPrefabs.Length)], spawnPos, Quaternion.identity);
            character.transform.SetParent(EnemyRoot);
            character.transform.localScale = isElite ? Vector3.one * GameConstants.EliteEnemy_BodyType : Vector3.one;
            if (isElite) character.InitializationToElite();
        }
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    public void GenerateEnemy(Vector3 spawnPos, int enemyId, bool isElite, bool needSpawnFx)
    {
        spawnPos += Vector3.one * 0.5f;
        if (needSpawnFx)
        {
            //刷怪时生成特效
            var fx = Singleton<FxManager>.Get().SpawnFx("prefab_fx_enemyspawn", spawnPos);
            fx.onDelay = () =>
            {
                // Same flow as the random overload, except that enemyId must be a valid index into
                // EnemyPrefabs.
                Character character = Instantiate(EnemyPrefabs[enemyId], spawnPos, Quaternion.identity);
                character.transform.SetParent(EnemyRoot);
                character.transform.localScale = isElite ? Vector3.one * GameConstants.EliteEnemy_BodyType : Vector3.one;
                if (isElite) character.InitializationToElite();
            };
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_Enemy_Spawn);
        }
        else
        {
            Character character = Instantiate(EnemyPrefabs[enemyId], spawnPos, Quaternion.identity);
            character.transform.SetParent(EnemyRoot);
            character.transform.localScale = isElite ? Vector3.one * GameConstants.EliteEnemy_BodyType : Vector3.one;
            if (isElite) character.InitializationToElite();
        }
    }

    /// <summary>
    /// 生成敌人
    /// </summary>
    public void GenerateEnemy(Vector3 spawnPos, int enemyId)
    {
        spawnPos += Vector3.one * 0.5f;
        // This overload always plays the effect, always makes the enemy elite, and plays no spawn
        // sound.
        var fx = Singleton<FxManager>.Get().SpawnFx("prefab_fx_enemyspawn", spawnPos);
        fx.onDelay = () =>
        {
            Character character = Instantiate(EnemyPrefabs[enemyId], spawnPos, Quaternion.identity);
            character.transform.SetParent(EnemyRoot);
            character.transform.localScale = Vector3.one * GameConstants.EliteEnemy_BodyType;
            character.InitializationToElite();
        };
    }

    /// <summary>
    /// 生成Boss
    /// </summary>
    public void GenerateBoss(Vector3 spawnPos)
    {
        // A null or empty BossPrefabs array spawns nothing; otherwise the prefab is taken by
        // CurrentScene, so it needs one entry per scene up to the current one.
        if (BossPrefabs == null) return;
        if (BossPrefabs.Length != 0)
        {
            Character character = Instantiate(BossPrefabs[CurrentScene], spawnPos, Quaternion.identity);
            character.transform.SetParent(EnemyRoot);

            // Registers the boss with LevelManager and sends the boss intro notification for the
            // current scene.
            LevelManager.Instance.Boss = character;

            Singleton<UINotify>.Get().SendNotification(UIEvent.BossShowingUp, CurrentScene);
        }
    }

    public void GeneratePortal(Vector3 spawnPos)
    {
        Instantiate(Portal, spawnPos, Quaternion.identity);
    }

    /// <summary>
    /// 生成武器宝箱
    /// </summary>
    public void GenerateWeaponChest(Vector3 spawnPos)
    {
        //品质档次概率
        int[] PERCENT_TABLE = new int[] { 50, 80, 90, 96, 100 };
        // Roll from 0 to 99 against cumulative thresholds: 0–49 gives tier 1, 50–79 tier 2, 80–89
        // tier 3, 90–95 tier 4 and 96–99 tier 5. Example: a roll of 85 stops at i = 2 and loads
        // data_weapon_02_03.
        int roll = Random.Range(0, 100);

        InventoryWeapon inventoryWeapon = null;
        for(int i = 0; i < PERCENT_TABLE.Length; ++i)
        {
            if (roll < PERCENT_TABLE[i])
            {
                inventoryWeapon = Resources.Load<InventoryWeapon>("Data/" + "data_weapon_" + "02_0" + (i + 1));
                break;
            }
        }

        // The chest prefab is chosen by the loaded weapon's Quality minus one, so WeaponChest
        // needs an entry for each quality that can be loaded.
        var chest = Instantiate(WeaponChest[inventoryWeapon.Quality - 1], spawnPos, Quaternion.identity, PropRoot);

        chest.GetComponent<KeyOperatedWeaponChest>().Setup(inventoryWeapon);
    }

    /// <summary>
    /// 生成大地图
    /// </summary>
    public void GenerateRectangles()
    {
        // Clear resets the layout state but not the room types or masks, which are reset here
        // before the list is rebuilt.
        Clear();
        tilemapRoomTypeList.Clear();
        RoomMasks.Clear();
        //房间顺序：战斗房，特殊房（boss关为一个boss房），出生房，传送门房
        bool isBossLevel = CurrentLevel % LevelCountPerScene == 0;
        // Special room types are drawn without replacement from these five, so a level never
        // repeats one.
        List<TilemapRoomType> specialRoomTypes = new() { TilemapRoomType.TilemapRoomType_Shop, TilemapRoomType.TilemapRoomType_Challenge,
            TilemapRoomType.TilemapRoomType_Coin, TilemapRoomType.TilemapRoomType_Treasure, TilemapRoomType.TilemapRoomType_Weapon };
        for (int i = 0; i < battleRoomCount; i++)
        {
            tilemapRoomTypeList.Add(TilemapRoomType.TilemapRoomType_Normal);
        }
        // Example with battleRoomCount 3 and specialRoomCount 2 on a non-boss level: rooms 0–2
        // fight, 3–4 are special, 5 is the spawn room and 6 the portal, with lastMainRoom = 2. On
        // a boss level the boss room is 3, spawn 4 and portal 5, with lastMainRoom = 3, so the
        // boss extends the main line.
        for (int i = 0; i < (isBossLevel ? 1 : specialRoomCount); i++)
        {
            var type = isBossLevel ? TilemapRoomType.TilemapRoomType_Boss : specialRoomTypes[Random.Range(0, specialRoomTypes.Count)];
            specialRoomTypes.Remove(type);
            tilemapRoomTypeList.Add(type);
        }
        InitialSpawnPointIndex = tilemapRoomTypeList.Count;
        tilemapRoomTypeList.Add(TilemapRoomType.TilemapRoomType_Normal);
        tilemapRoomTypeList.Add(TilemapRoomType.TilemapRoomType_Normal);
        int lastMainRoom = isBossLevel ? battleRoomCount : battleRoomCount - 1;

        for (roomIndex = 0; roomIndex < tilemapRoomTypeList.Count; roomIndex++)
        {
            // The battle rooms (and the boss room) form the main line; special rooms hang off a
            // random battle room, the spawn room off the first and the portal room off the last.
            int parent = roomIndex <= lastMainRoom ? roomIndex - 1 : roomIndex == InitialSpawnPointIndex ? 0
                : roomIndex > InitialSpawnPointIndex ? lastMainRoom : Random.Range(0, battleRoomCount);
            // Room 0 needs no search: it keeps lastRectPos at (0,0), and its parent value of -1 is
            // never used.
            if (roomIndex > 0)
            {
                // The parent may be replaced when all four sides are full, and the path is then
                // carved to the room that was actually used.
                parent = FindFreeNeighbour(parent);
            }
            rectangleMatrix.Add(lastRectPos);
            //每个格子占 maxWidth x maxHeight 加 roomOffset 间隔
            startPoint = new Vector3Int(lastRectPos.x * (maxWidth + roomOffset), lastRectPos.y * (maxHeight + roomOffset), 0);
            InitRectangle(GameConfig.RectangleType.RectangleType_CommonRectangle);
            startPointList.Add(startPoint);
            startPointOffsetList.Add(startPointOffset);
            heightList.Add(height);
            widthList.Add(width);
            startPointOffset += startPoint;
            // The rectangle is drawn before its path, so that the path carving can open both
            // rooms' walls; the room contents come after both.
            GenerateBasicRectangle();
            if (roomIndex > 0)
            {
                GeneratePath(parent, roomIndex, lastDirection);
            }
            GenerateRoom(roomIndex);
        }

        //出生点放进出生房，传送门放在传送门房
        InitialSpawnPoint.transform.position = GetRoomPos(InitialSpawnPointIndex);
        GeneratePortal(GetRoomPos(InitialSpawnPointIndex + 1));
        GenerateDoors();
        // Must follow every path and door, since it copies the finished bottom wall layer.
        GenerateTopWallAndDecoration();
        StartCoroutine(GenerateShadows());
    }

    /// <summary>
    /// 在parent房间四周随机找空格子（lastRectPos/lastDirection），四周都满时换一个已有房间
    /// </summary>
    private int FindFreeNeighbour(int parent)
    {
        // Same index order as lastDirection and GenerateDoors: 0 right, 1 up, 2 left, 3 down.
        Vector2Int[] directions = { Vector2Int.right, Vector2Int.up, Vector2Int.left, Vector2Int.down };
        while (true)
        {
            // Starts from a random side and tries the others in turn. Example: first = 2 tests
            // left, down, right and then up.
            int first = Random.Range(0, 4);
            for (int i = 0; i < 4; i++)
            {
                lastDirection = (first + i) % 4;
                lastRectPos = rectangleMatrix[parent] + directions[lastDirection];
                if (!rectangleMatrix.Contains(lastRectPos))
                {
                    // lastDirection and lastRectPos are left set to the free slot that was found,
                    // and GenerateRectangles reads them.
                    return parent;
                }
            }
            // All four neighbours are taken, so another placed room is tried; the loop only ends
            // once some room has a free side.
            parent = Random.Range(0, rectangleMatrix.Count);
        }
    }

    /// <summary>
    /// 生成连接路：两房的墙之间铺4格宽地板，两边是墙，并打通两房的墙
    /// </summary>
    private void GeneratePath(int from, int to, int direction)
    {
        // Right and left give a horizontal path; right and up run forward, toward larger
        // coordinates.
        bool horizontal = direction % 2 == 0;
        bool forward = direction < 2;
        Vector3Int fromMin = startPointList[from] + startPointOffsetList[from];
        Vector3Int toMin = startPointList[to] + startPointOffsetList[to];
        // Along the path: the wall line of each room that faces the other one.
        int fromWall = horizontal ? (forward ? fromMin.x + widthList[from] - 1 : fromMin.x) : (forward ? fromMin.y + heightList[from] - 1 : fromMin.y);
        // Example, going right: from room min x 10 and width 12 gives fromWall 21; to room min x
        // 30 gives toWall 30.
        int toWall = horizontal ? (forward ? toMin.x : toMin.x + widthList[to] - 1) : (forward ? toMin.y : toMin.y + heightList[to] - 1);
        // Across the path: the centre line of the two slots.
        int center = horizontal ? startPointList[from].y + maxHeight / 2 : startPointList[from].x + maxWidth / 2;
        for (int i = Mathf.Min(fromWall, toWall); i <= Mathf.Max(fromWall, toWall); i++)
        {
            // Across the path, offsets -3 and 2 become wall while -2 to 1 are the four floor
            // cells; the loop covers both wall lines as well, so it clears the facing walls of
            // both rooms.
            for (int j = -3; j <= 2; j++)
            {
                Vector3Int cell = horizontal ? new Vector3Int(i, center + j, 0) : new Vector3Int(center + j, i, 0);
                if (j == -3 || j == 2)
                {
                    bottomWallTilemap.SetTile(cell, bottomWallTilebase[CurrentScene]);
                }
                else
                {
                    bottomWallTilemap.SetTile(cell, null);
                    groundTilemap.SetTile(cell, groundTilebaseList[CurrentScene][0]);
                }
            }
        }
        // The path object sits at the from room's end of the gap between the walls, its trigger
        // covering the gap; GenerateDoors puts the two doors from this position and size.
        int length = Mathf.Abs(toWall - fromWall) - 1;
        // Going forward, the object starts just past the from wall at 22. Going backward, it sits
        // on the from wall's line, and the negative offset extends the trigger back over the same
        // gap.
        int start = forward ? fromWall + 1 : fromWall;
        var pathObject = new GameObject("Path" + Paths.Count);
        pathObject.transform.SetParent(RoomRoot);
        pathObject.transform.position = horizontal ? new Vector3(start, center) : new Vector3(center - 1, start);
        // The trigger is 4 cells wide across the path, and its offset centres it along the gap in
        // the direction of travel.
        pathObject.AddComponent<TilemapPath>().Initialization(Paths.Count,
            horizontal ? new Vector2(length, 4) : new Vector2(4, length),
            horizontal ? new Vector2((forward ? 1 : -1) * length / 2f, 0) : new Vector2(1, (forward ? 1 : -1) * length / 2f));
        Paths.Add(pathObject.transform);
        pathMatrix.Add(new Vector2Int(from, to));
    }

    /// <summary>
    /// 生成房间触发区和房间内容（道具、宝箱、boss、遮罩、可破坏物件）
    /// </summary>
    private void GenerateRoom(int index)
    {
        var roomObject = new GameObject("Room" + index);
        roomObject.transform.SetParent(RoomRoot);
        // startPointOffset now holds the room's minimum corner, as set up in GenerateRectangles.
        roomObject.transform.position = startPointOffset;
        // Indices below battleRoomCount become normal battle rooms; the shop gets a shop room;
        // boss and challenge rooms get a plain battle room; every other room gets the base
        // TilemapRoom.
        TilemapRoom room = index < battleRoomCount ? roomObject.AddComponent<TilemapNormalRoom>()
            : tilemapRoomTypeList[index] == TilemapRoomType.TilemapRoomType_Shop ? roomObject.AddComponent<TilemapShopRoom>()
            // boss 房和挑战房也是战斗房（门和遮罩在 battleRoomCount / battleRoomCount + 1）
            : tilemapRoomTypeList[index] == TilemapRoomType.TilemapRoomType_Boss || tilemapRoomTypeList[index] == TilemapRoomType.TilemapRoomType_Challenge ? roomObject.AddComponent<TilemapBattleRoom>()
            : roomObject.AddComponent<TilemapRoom>();
        room.tilemapRoomType = tilemapRoomTypeList[index];
        //触发区为墙内的地板
        room.Initialization(index, new Vector2(width - 2, height - 2), new Vector2(width / 2f, height / 2f));
        // Props go to the slot centre from GetRoomPos, not the centre of the room rectangle.
        Vector3 roomPos = GetRoomPos(index);
        switch (room.tilemapRoomType)
        {
            case TilemapRoomType.TilemapRoomType_Shop:
                ((TilemapShopRoom)room).Setup(Instantiate(ShopProp, roomPos, Quaternion.identity, PropRoot).GetComponent<PropShop>());
                break;
            case TilemapRoomType.TilemapRoomType_Boss:
                GenerateBoss(roomPos);
                break;
            case TilemapRoomType.TilemapRoomType_Coin:
                Instantiate(CoinChest, roomPos, Quaternion.identity, PropRoot);
                break;
            case TilemapRoomType.TilemapRoomType_Treasure:
                Instantiate(ArtifactChest, roomPos, Quaternion.identity, PropRoot);
                break;
            case TilemapRoomType.TilemapRoomType_Weapon:
                GenerateWeaponChest(roomPos);
                break;
        }
        // Rooms that fight get a mask, filed like their doors (boss at battleRoomCount, challenge at battleRoomCount + 1):
        // LockDoors fades it out when the fight starts.
        if (room is TilemapBattleRoom battleRoom)
        {
            // The mask is centred on the room rectangle and scaled to cover it completely, walls
            // included.
            var mask = Instantiate(RoomMask, startPointOffset + new Vector3(width / 2f, height / 2f), Quaternion.identity, RoomRoot);
            mask.transform.localScale = new Vector3(width, height, 1);
            while (RoomMasks.Count <= battleRoom.DoorIndex) RoomMasks.Add(null);
            RoomMasks[battleRoom.DoorIndex] = mask.GetComponent<FxRoomMask>();
        }
        if (index < battleRoomCount)
        {
            BattleRooms.Add((TilemapBattleRoom)room);
            //可破坏物件，离墙至少一格
            for (int i = 2; i < width - 2; i++)
            {
                for (int j = 2; j < height - 2; j++)
                {
                    // destructibleObjectsRatio is a percentage chance per cell, compared with a
                    // float from 0 to 100.
                    if (Random.Range(0, 100f) < destructibleObjectsRatio)
                    {
                        var destructibleObject = Instantiate(DestructibleObject[Random.Range(0, DestructibleObject.Length)],
                            startPointOffset + new Vector3(i + 0.5f, j + 0.5f), Quaternion.identity, DestructibleObjectRoot);
                        DestructibleObjects[index].Add(destructibleObject.transform);
                    }
                }
            }
        }
    }

    public void Clear()
    {
        // Rebuilds the per-scene ground tile sets from the six serialized arrays so that index
        // CurrentScene picks a set.
        groundTilebaseList = new TileBase[6][] { groundTilebase1, groundTilebase2, groundTilebase3, groundTilebase4, groundTilebase5, groundTilebase6 };

        groundTilemap.ClearAllTiles();
        groundDecorationTilemap.ClearAllTiles();
        specialTerrainTilemap.ClearAllTiles();
        bottomWallTilemap.ClearAllTiles();
        holesTilemap.ClearAllTiles();
        // The top wall and wall decoration maps are not cleared here; GenerateTopWallAndDecoration
        // clears them before refilling.
        wallsShadowTilemap.ClearAllTiles();

        roomIndex = 0;

        height = 0;
        width = 0;
        lastRectPos = Vector2Int.zero;
        startPoint = Vector3Int.zero;
        startPointOffset = Vector3Int.zero;
        rectangleMatrix.Clear();
        pathMatrix.Clear();
        heightList.Clear();
        widthList.Clear();
        startPointList.Clear();
        startPointOffsetList.Clear();

        if (!RoomRoot)
        {
            // Root transforms that are unassigned are found by child name, and all of their
            // children are destroyed.
            RoomRoot = transform.Find("Rooms");
        }
        NGUITools.DestroyChildren(RoomRoot);

        BattleRooms.Clear();

        if (!DoorRoot)
        {
            DoorRoot = transform.Find("Doors");
        }
        NGUITools.DestroyChildren(DoorRoot);

        // Six empty door lists, one per possible door index.
        Doors = new()
        {
            new(),
            new(),
            new(),
            new(),
            new(),
            new(),
        };

        Paths = new();

        DestructibleObjects = new()
        {
            new(),
            new(),
            new(),
            new(),
            new(),
            new(),
        };
        if (!DestructibleObjectRoot)
        {
            DestructibleObjectRoot = transform.Find("DestructibleObjects");
        }
        NGUITools.DestroyChildren(DestructibleObjectRoot);
    }

    public void Save()
    {
        CurrentLevel++;
        // Example with LevelCountPerScene 5: level 5 is still world 1 and level 6 is world 2.
        // Since GenerateRectangles treats a level divisible by LevelCountPerScene as a boss level,
        // each world's last level holds the boss.
        CurrentWorld = (CurrentLevel - 1) / LevelCountPerScene + 1;
        ES3.Save("CurrentWorld", CurrentWorld);
        ES3.Save("CurrentLevel", CurrentLevel);
        LevelManager.Instance.Players[0].Save();
    }

    public void Reset()
    {
        // Only a new game writes starting values; NewGame is cleared after each call either way.
        if (GameManager.NewGame)
        {
            ES3.Save("CurrentWorld", 1);
            ES3.Save("CurrentLevel", 1);

            ES3.Save("CurrentHealth", -1);
            ES3.Save("MaximumHealth", -1);

            ES3.Save("CurrentArmor", -1);
            ES3.Save("MaximumArmor", -1);

            List<int> artifactList = new List<int>();
            // Each temporary artifact flag is used once: it is switched off in the save and the
            // artifact is added to the starting list.
            if (ES3.Load<bool>("TemporaryArtifact71Actived"))
            {
                ES3.Save("TemporaryArtifact71Actived", false);
                artifactList.Add(71);
            }

            if (ES3.Load<bool>("TemporaryArtifact72Actived"))
            {
                ES3.Save("TemporaryArtifact72Actived", false);
                artifactList.Add(72);
            }

            // The progress thresholds add up: a progress of 150 adds 73 and 74 but not 75.
            if (ES3.Load<int>("ExtraArtifactProgress") >= 25)
            {
                artifactList.Add(73);
            }

            if (ES3.Load<int>("ExtraArtifactProgress") >= 100)
            {
                artifactList.Add(74);
            }

            if (ES3.Load<int>("ExtraArtifactProgress") >= 200)
            {
                artifactList.Add(75);
            }

            ES3.Save("ArtifactList", artifactList.ToArray());
            ES3.Save("WeaponIndex", 0);
        }
        GameManager.NewGame = false;
    }

    /// <summary>
    /// 选择落点
    /// </summary>
    public bool CheckPoint(Vector3Int cell)
    {
        // A cell is free only when it has ground or special terrain, no wall on either layer, and
        // no hole.
        if (groundTilemap.GetTile(cell) || specialTerrainTilemap.GetTile(cell))
        {
            if (!topWallTilemap.GetTile(cell) && !bottomWallTilemap.GetTile(cell))
            {
                if (!holesTilemap.GetTile(cell))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 选择落点
    /// </summary>
    public bool CheckPoint(int index, Vector3Int cell)
    {
        // First rejects a cell holding one of this room's destructible props; an index beyond the
        // per-room lists skips that check. The exact float comparison works because the props were
        // placed at integer plus 0.5.
        if (index < DestructibleObjects.Count)
        {
            for (int i = 0; i < DestructibleObjects[index].Count; ++i)
            {        
                var position = DestructibleObjects[index][i].position - new Vector3(0.5f, 0.5f);
                if (position.x == cell.x && position.y == cell.y)
                {
                    return false;
                }
            }
        }

        if (groundTilemap.GetTile(cell) || specialTerrainTilemap.GetTile(cell))
        {
            if (!topWallTilemap.GetTile(cell) && !bottomWallTilemap.GetTile(cell))
            {
                if (!holesTilemap.GetTile(cell))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public Vector3 GetRoomPos(int index)
    {
        // Slot origin plus half the largest room size, in integer arithmetic, so a maxWidth of 25
        // adds 12.
        return startPointList[index] + Vector3Int.right * maxWidth / 2 + Vector3Int.up * maxHeight / 2;
    }

    public virtual void OnMMEvent(MMGameEvent gameEvent)
    {
        // The GenerateMap event starts the Initialization coroutine, and the Save event advances
        // and stores the level.
        switch (gameEvent.EventName)
        { 
            case "GenerateMap":
                StartCoroutine(Initialization());
                break;
            case "Save":
                Save();
                break;
        }
    }

    protected virtual void OnEnable()
    { 
        // Listening is tied to the component's enabled state, so while it is disabled this manager
        // receives no GenerateMap or Save events.
        this.MMEventStartListening<MMGameEvent>();
    }
    protected virtual void OnDisable() 
    { 
        this.MMEventStopListening<MMGameEvent>();
    }
}
