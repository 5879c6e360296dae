/*
 * Builds a procedural dungeon level on Unity tilemaps and hands its bounds to the level and
 * minimap systems. Awake caches child container transforms and the wall shadow component. The
 * Initialization coroutine then runs these steps in order: load the serialized tilemap data into a
 * static cache, read the chosen world and level, pick a scene index, build the tile and decoration
 * lookup tables, roll the elite chance, generate the room grid, and report the grid's extent.
 * InitRectangle rolls one room's size and centring offset. GenerateBasicRectangle paints that
 * room, so it must run after InitRectangle and after the lookup tables exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using PixelCrushers.DialogueSystem;
using MoreMountains.Tools;
using MoreMountains;
using MoreMountains.TopDownEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using GameConfig;
using System;
using UnityEngine.Networking;

public partial class TilemapManager : MMSingleton<TilemapManager>, MMEventListener<MMGameEvent>
{
    protected const string _saveFolderName = "Tilemap/";
    /// <summary>
    /// Joined to both Application.persistentDataPath and Application.streamingAssetsPath in
    /// Initialization, so both copies of the data share this one name.
    /// </summary>
    protected const string _saveFileName = "tilemap.data";
    #region tile引用
    [Header("tile引用")]
    //地板
    public Tilemap groundTilemap;
    //地板装饰
    public Tilemap groundDecorationTilemap;
    //特殊地砖
    public Tilemap specialTerrainTilemap;
    //顶墙
    public Tilemap topWallTilemap;
    //底墙
    public Tilemap bottomWallTilemap;
    //墙装饰
    public Tilemap wallDecorationTilemap;
    //地刺
    public Tilemap holesTilemap;
    //墙体阴影
    public Tilemap wallsShadowTilemap;
    /// <summary>
    /// Taken from wallsShadowTilemap in Awake, so that tilemap must be assigned before the scene
    /// starts.
    /// </summary>
    private MMTilemapShadow tilemapShadow;
    #endregion

    #region tile资源
    [Header("tile资源")]
    //地板
    public TileBase[] groundTilebase1;
    public TileBase[] groundTilebase2;
    public TileBase[] groundTilebase3;
    public TileBase[] groundTilebase4;
    public TileBase[] groundTilebase5;
    public TileBase[] groundTilebase6;
    /// <summary>
    /// Jagged table built in Initialization from the six ground arrays. The first index is
    /// CurrentScene and the second picks a tile variant, so CurrentScene must stay between 0 and 5
    /// when floors are painted.
    /// </summary>
    private TileBase[][] groundTilebaseList;
    //地板装饰
    public TileBase[] groundDecorationTilebase;
    //顶墙
    public TileBase[] topWallTilebase;
    //底墙
    public TileBase[] bottomWallTilebase;
    //墙装饰
    public TileBase[] wallDecorationTilebase;
    //地刺
    public TileBase[] holesTilebase;
    #endregion

    #region 出生点资源
    [Header("出生点")]
    public CheckPoint InitialSpawnPoint;
    #endregion

    #region Enemy资源
    private Transform EnemyRoot;
    [Header("enemy预设资源")]
    public Character[] EnemyPrefabs;

    [Header("boss预设资源")]
    public Character[] BossPrefabs;
    #endregion

    #region door资源
    private Transform RoomRoot;
    [Header("door预设资源")]
    public GameObject[] HorizontalDoors;
    public GameObject[] VerticalDoors;
    private Transform DoorRoot;
    #endregion

    #region 大地图房间资源
    [Header("房间遮罩")]
    public GameObject RoomMask;
    #endregion
    #region 宝物箱/传送门资源
    private Transform PropRoot;
    [Header("传送门")]
    public GameObject Portal;
    [Header("神器宝箱")]
    public GameObject ArtifactChest;
    [Header("武器宝箱")]
    public GameObject[] WeaponChest;
    [Header("金币宝箱")]
    public GameObject CoinChest;
    [Header("献祭房道具")]
    public GameObject SacrificeProp;
    [Header("抽奖房道具")]
    public GameObject LotteryProp;
    [Header("卖血房道具")]
    public GameObject HpExchangeProp;
    [Header("合枪房道具")]
    public GameObject WeaponProp;
    [Header("商店房道具")]
    public GameObject ShopProp;
    #endregion

    #region 拉空瓶资源
    private Transform DestructibleObjectRoot;
    [Header("可破坏物件")]
    public GameObject[] DestructibleObject;
    #endregion

    #region 装饰物
    [Header("地图物件")]
    //地图物件
    public GameObject[] DecorationObject1;
    public GameObject[] DecorationObject2;
    public GameObject[] DecorationObject3;
    public GameObject[] DecorationObject4;
    public GameObject[] DecorationObject5;
    /// <summary>
    /// Filled in Initialization with the five decoration arrays, indexed by position in that list.
    /// </summary>
    private GameObject[][] DecorationObjectList;
    public GameObject[] WallDecorationObjects;
    /// <summary>
    /// Integer third of the area gap between the largest and smallest room. For example, max 30×30
    /// and min 10×10 give (900−100)/3 = 266, with the remainder dropped.
    /// </summary>
    private int decorationObjectsFactor;
    #endregion

    #region 关卡变量
    //关卡世界
    [Header("当前世界")]
    [MMReadOnly]
    public int CurrentWorld;
    //关卡
    [Header("当前关卡")]
    [MMReadOnly]
    public int CurrentLevel;
    //当前总关卡
    [Header("当前总关卡")]
    [MMReadOnly]
    public int CurrentTotalLevel;
    [Header("当前场景")]
    [MMReadOnly]
    public int CurrentScene;
    [Header("每个场景的关卡数")]
    public int LevelCountPerScene;
    [Header("总计场景数")]
    public int TolalSceneCount;
    /// <summary>
    /// Static, so it keeps its value when the manager is rebuilt in the same run. A boss level
    /// reuses the scene stored here by the previous non-boss level, and it stays 0 if no such level
    /// has run.
    /// </summary>
    private static int LastScene;
    #endregion
    #region 房间变量
    private int roomIndex;
    private bool isStartPoint;
    private bool isEmptyRoom;
    private bool haveDecoration;
    //矩形
    //矩形高度
    [Header("矩形最大高")]
    public int maxHeight;
    //矩形宽度
    [Header("矩形最大宽")]
    public int maxWidth;
    //矩形高度
    [Header("矩形最小高")]
    public int minHeight;
    //矩形宽度
    [Header("矩形最小宽")]
    public int minWidth;
    [Header("随机因子aa,矩形面积小几率")]
    [Range(0, 100)]
    public float randomFactorAA;
    [Header("随机因子ab,矩形面积中几率")]
    [Range(0, 100)]
    public float randomFactorAB;
    [Header("随机因子ac,矩形面积大几率")]
    [Range(0, 100)]
    public float randomFactorAC;
    [Header("随机因子ad,矩形正方形几率")]
    [Range(0, 100)]
    public float randomFactorAD;
    [Header("战斗房间数量")]
    public int battleRoomCount;
    [Header("特殊房间数量")]
    public int specialRoomCount;
    //房间与房间的偏移（防止穿模）
    [Header("房间与房间的偏移距离")]
    public int roomOffset;
    [Header("基础矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor1;//矩形几率
    [Header("缺角矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor2;//缺角矩形几率
    [Header("对称豁口矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor3;//对称豁口矩形几率
    [Header("交错豁口矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor4;//交错豁口矩形几率
    [Header("梅桩矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor5;//梅桩矩形几率
    [Header("正规矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor6;//正规矩形几率
    [Header("不规则矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor7;//不规则矩形几率
    [Header("预设障碍矩形几率")]
    [Range(0f, 100f)]
    public float randomFactor8;//预设障碍矩形几率
    [Header("房间怪物密度系数")]
    public float roomDensityFactor;
    [Header("房间怪物难度系数下限")]
    public float roomDifficultyMinFactor;
    [Header("房间怪物难度系数上限")]
    public float roomDifficultyMaxFactor;
    [Header("房间怪物难度成长系数")]
    public float roomDifficultyFloatFactor;
    [Header("房间精英怪物几率")]
    [MMReadOnly]
    public float roomEliteEnemy;
    [Header("房间生成可破坏物件几率")]
    [Range(0f, 100f)]
    public float destructibleObjectsRatio;
    [Header("矩形面积")]
    [MMReadOnly]
    public float rectangularArea;
    [Header("高宽比例")]
    [MMReadOnly]
    public float aspectRatio;
    [Header("高")]
    [MMReadOnly]
    public int height;
    [Header("宽")]
    [MMReadOnly]
    public int width;
    [Header("缺损比例")]
    [MMReadOnly]
    public float defectiveAspectRatio;
    [Header("缺损高")]
    [MMReadOnly]
    public int defectiveHeight;
    [Header("缺损宽")]
    [MMReadOnly]
    public int defectiveWidth;
    [Header("单边豁口个数")]
    [MMReadOnly]
    public int singleSideGapCount;
    [Header("单边豁口宽度")]
    [MMReadOnly]
    public int singleSideGapWidth;
    [Header("单边豁口深度")]
    [MMReadOnly]
    public int singleSideGapDepth;
    [Header("单边豁口间隔")]
    [MMReadOnly]
    public int singleSideGapDistance;
    [Header("单边首尾行宽度")]
    [MMReadOnly]
    public int singleSideStartingLength;
    [Header("双边豁口个数")]
    [MMReadOnly]
    public int doubleSideGapCount;
    [Header("双边豁口宽度")]
    [MMReadOnly]
    public int doubleSideGapWidth;
    [Header("双边豁口深度")]
    [MMReadOnly]
    public int doubleSideGapDepth;
    [Header("双边豁口间隔")]
    [MMReadOnly]
    public int doubleSideGapDistance;
    [Header("双边首尾行宽度")]
    [MMReadOnly]
    public int doubleSideStartingLength;
    [Header("行数")]
    [MMReadOnly]
    public int row;
    [Header("列数")]
    [MMReadOnly]
    public int column;
    [Header("最小梅桩边长")]
    public int minPlumPileLength;
    [Header("梅桩高度")]
    [MMReadOnly]
    public int plumPileHeight;
    [Header("梅桩宽度")]
    [MMReadOnly]
    public int plumPileWidth;
    [Header("梅桩高度间隔")]
    [MMReadOnly]
    public int plumPileVerticalDistance;
    [Header("梅桩宽度间隔")]
    [MMReadOnly]
    public int plumPileHorizontalDistance;
    [Header("梅桩首尾行高度")]
    [MMReadOnly]
    public int plumPileStartingHeight;
    [Header("梅桩首尾行宽度")]
    [MMReadOnly]
    public int plumPileStartingWidth;
    [Header("删除XY梅桩几率")]
    [Range(0f, 100f)]
    public float deleteXYPlumPileRatio;
    [Header("删除奇偶行列几率")]
    [Range(0f, 100f)]
    public float deleteRowColumnRatio;
    [Header("删除行列几率")]
    [Range(0f, 100f)]
    public float deletePlumPileRatio;
    [Header("正规矩形厚度")]
    [MMReadOnly]
    public int regularRectangleThickness;
    [Header("正规矩形变种田型概率")]
    [Range(0f, 100f)]
    public int regularRectangleTransformRatio;
    [Header("变种田型删除内部矩形概率")]
    [Range(0f, 100f)]
    public int deleteInsideRectangleRatio;
    [Header("不规则障碍数")]
    [MMReadOnly]
    public int irregularObstacleCount;
    [Header("预设障碍矩形随机组合数")]
    [MMReadOnly]
    public int randomObstacleCount;
    //上一个方向
    private int lastDirection;
    #endregion

    //遮罩方向
    [MMReadOnly]
    public Vector2 maskDirection;

    /// <summary>
    /// Tilemap数据
    /// </summary>
    private static TilemapDatas[] tilemapDatas;
    /// <summary>
    /// 出生点索引
    /// </summary>
    private int InitialSpawnPointIndex;
    #region Unity负责的方法
    /// <summary>
    /// Looks up the child containers by exact name. Transform.Find returns null for a missing
    /// child, so each of "Enemies", "Props", "Rooms", "Doors" and "DestructibleObjects" must exist
    /// under this object.
    /// </summary>
    protected override void Awake()
    {
        Reset();
        tilemapShadow = wallsShadowTilemap.GetComponent<MMTilemapShadow>();
        EnemyRoot = transform.Find("Enemies");
        PropRoot = transform.Find("Props");
        RoomRoot = transform.Find("Rooms");
        DoorRoot = transform.Find("Doors");
        DestructibleObjectRoot = transform.Find("DestructibleObjects");
    }
    #endregion
    #region 协程
    /// <summary>
    /// Runs as a coroutine because reading from streaming assets may need to wait on a web request.
    /// Everything after that wait, including level generation, happens in later frames.
    /// </summary>
    private IEnumerator Initialization()
    {
        // The data is static, so it is read from disk only on the first Initialization in a
        // process; later runs reuse it.
        if (tilemapDatas == null)
        {
            #region 反序列化
            string dataPath = Application.persistentDataPath + "/" + _saveFileName;
            string streamingPath = Application.streamingAssetsPath + "/" + _saveFileName;
            //如果没有可写可读的路径
            if (!File.Exists(dataPath))
            {
                //从全局加载这个地址
                UnityWebRequest request = UnityWebRequest.Get(streamingPath);
                yield return request.SendWebRequest();
                //如果加载文件成功
                if (!request.isHttpError && !request.isNetworkError)
                {
                    // Bytes are saved only when the request succeeded. On failure nothing is
                    // written, and the File.Open below then has no file to read.
                    File.WriteAllBytes(dataPath, request.downloadHandler.data);
                }
                request.Dispose();
            }
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is attached before Deserialize, so every type named in the stream is
            // checked before an object of that type is built.
            formatter.Binder = new TilemapDataBinder();
            FileStream file = File.Open(dataPath, FileMode.Open);
            tilemapDatas = (TilemapDatas[])formatter.Deserialize(file);
            file.Close();
            #endregion
        }

        //获取选择的世界和关卡
        CurrentWorld = ES3.Load<int>("CurrentWorld");
        CurrentLevel = ES3.Load<int>("CurrentLevel");
        CurrentTotalLevel = CurrentLevel;
        // Every LevelCountPerScene-th level counts as a boss level. For example, with 5, levels 5
        // and 10 reuse LastScene, while level 3 of world 2 takes SceneIdArray[1] − 1. CurrentWorld
        // is treated as 1-based, and a LevelCountPerScene of 0 would divide by zero.
        if (CurrentLevel % LevelCountPerScene == 0)
        {
            //若是boss关，直接载入boss场景
            CurrentScene = LastScene;
        }
        else
        {
            //若不是boss关，按当前世界取场景
            CurrentScene = SceneIdArray[CurrentWorld - 1] - 1;
            // Saved only on non-boss levels, so the next boss level draws in the same scene.
            LastScene = CurrentScene;
        }

        #region 初始化成员列表
        // Rebuilt on each Initialization from the inspector arrays, so changes to those arrays are
        // picked up on the next level.
        groundTilebaseList = new TileBase[][]{ groundTilebase1, groundTilebase2, groundTilebase3, groundTilebase4,
        groundTilebase5, groundTilebase6};
        DecorationObjectList = new GameObject[][]{ DecorationObject1, DecorationObject2, DecorationObject3, DecorationObject4,
        DecorationObject5};
        // Worked example: maxWidth = maxHeight = 24 and minWidth = minHeight = 12 give (576 − 144)
        // / 3 = 144.
        decorationObjectsFactor = (maxWidth * maxHeight - minWidth * minHeight) / 3;//装饰物数量系数
        #endregion

        #region 关卡相关计算
        //设置精英概率
        roomEliteEnemy = UnityEngine.Random.Range((CurrentTotalLevel - 1) / 5f * 0.4f, (CurrentTotalLevel - 1) / 5f * 0.8f) / 2f;
        #endregion

        #region 生成大地图
        // Fills rectangleMatrix with the grid cells of the rooms, plus pathMatrix and
        // InitialSpawnPointIndex, which are sent to the minimap below.
        GenerateRectangles();
        // Starting at 0 keeps grid cell (0,0) inside the bounds even if no room lies on that row
        // or column.
        int minX = 0;
        int maxX = 0;
        int minY = 0;
        int maxY = 0;
        for (int i = 0; i < rectangleMatrix.Count; i++)
        {
            minX = minX >= rectangleMatrix[i].x ? rectangleMatrix[i].x : minX;
            maxX = maxX <= rectangleMatrix[i].x ? rectangleMatrix[i].x : maxX;
            minY = minY >= rectangleMatrix[i].y ? rectangleMatrix[i].y : minY;
            maxY = maxY <= rectangleMatrix[i].y ? rectangleMatrix[i].y : maxY;
        }
        // Each grid cell is a maxWidth×maxHeight block separated by roomOffset. With minX = −1 and
        // maxX = 2, the size is 4·maxWidth + 3·roomOffset and the origin x is −(maxWidth +
        // roomOffset). The z size is fixed at 50.
        LevelManager.Instance.Initialization(new
        Vector3(maxWidth * (maxX - minX + 1) + roomOffset * (maxX - minX),
        maxHeight * (maxY - minY + 1) + roomOffset * (maxY - minY), 50),
        new Vector3(maxWidth * minX + roomOffset * minX, maxHeight * minY + roomOffset * minY)
        , InitialSpawnPoint);
        // The minimap receives scene, world, level, room grid, paths and spawn index in this
        // order, as one object array.
        Singleton<UINotify>.Get().SendNotification(UIEvent.GenerateMiniMap, new object[] { CurrentScene, CurrentWorld, CurrentLevel, rectangleMatrix, pathMatrix, InitialSpawnPointIndex });
        #endregion
    }
    #endregion
    #region 反序列化类型限制
    /// <summary>
    /// 只允许地图数据所需的类型被反序列化
    /// </summary>
    private sealed class TilemapDataBinder : SerializationBinder
    {
        /// <summary>
        /// Resolves the name from the stream against its assembly. An unknown or disallowed type
        /// throws SerializationException, which aborts the whole Deserialize call and leaves
        /// tilemapDatas unassigned.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowedType(type))
            {
                throw new SerializationException("Type not allowed in tilemap data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Checks types recursively. An array is judged by its element type. A generic type fails
        /// if any type argument fails and otherwise falls through to the assembly check. Types from
        /// the data's own assembly pass. From the core library, only primitives, enums, string,
        /// decimal and System.Collections.Generic types pass. For example, List&lt;T&gt; of a data
        /// type passes, but List&lt;object&gt; fails on object.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowedType(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                    {
                        return false;
                    }
                }
            }
            if (type.Assembly == typeof(TilemapDatas).Assembly)
            {
                return true;
            }
            if (type.Assembly == typeof(object).Assembly)
            {
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type.Namespace == "System.Collections.Generic";
            }
            return false;
        }
    }
    #endregion
    #region 根据房间类型initRoom随机初始化房间矩形
    /// <summary>
    /// 初始化矩形数据
    /// </summary>
    /// <param name="rectangleType"></param>
    public void InitRectangle(RectangleType rectangleType)
    {
        // Picks a size bucket: 1 (small), 2 (medium) or 3 (large). With randomFactorAA = 30 and
        // randomFactorAB = 40, a roll of 50 lands in bucket 2 and a roll of 80 in bucket 3.
        float roll = UnityEngine.Random.Range(0, 100f);
        if (roll <= randomFactorAA)
        {
            rectangularArea = 1;
        }
        else if (roll > randomFactorAA && roll <= randomFactorAA + randomFactorAB)
        {
            rectangularArea = 2;
        }
        else if (roll > randomFactorAA + randomFactorAB && roll <= 100)
        {
            rectangularArea = 3;
        }

        switch (rectangleType)
        {
            case RectangleType.RectangleType_CommonRectangle:
                // Keeps re-rolling the ratio and size until both sides fall within the min/max
                // limits. For bucket 2, the height is minHeight plus up to 16.
                do
                {
                    roll = UnityEngine.Random.Range(0, 100f);
                    if (roll < randomFactorAD)
                    {
                        aspectRatio = 1;
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            aspectRatio = UnityEngine.Random.Range(.5f, .9f);
                        }
                        else
                        {
                            aspectRatio = UnityEngine.Random.Range(1.1f, 2f);
                        }
                    }
                    height = Mathf.RoundToInt(minHeight + UnityEngine.Random.Range(0f * rectangularArea, 8f * rectangularArea));
                    // Width comes from the height and ratio. For example, height 14 with ratio 0.7
                    // gives width 20, and ratio 1.5 gives width 9.
                    width = Mathf.RoundToInt(height / aspectRatio);
                }
                while (height < minHeight || height > maxHeight || width < minWidth || width > maxWidth);
                break;
            case RectangleType.RectangleType_RegularRectangle:
                aspectRatio = 1f;
                // The integer Random.Range excludes its upper bound, so the side is a square of
                // 10–14.
                height = 10 + UnityEngine.Random.Range(0, 5);
                width = height;
                break;
            case RectangleType.RectangleType_IrregularRectangle:
                aspectRatio = 1f;
                //边长为18到30之间3的倍数
                switch (UnityEngine.Random.Range(0, 5))
                {
                    case 0:
                        height = 18;
                        break;
                    case 1:
                        height = 21;
                        break;
                    case 2:
                        height = 24;
                        break;
                    case 3:
                        height = 27;
                        break;
                    case 4:
                        height = 30;
                        break;
                }
                width = height;
                break;
            case RectangleType.RectangleType_RandomObstacleRectangle:
                aspectRatio = 1f;
                //边长为6的倍数加1
                height = 6 * (UnityEngine.Random.Range(0, 2) == 0 ? 5 : 4) + 1;
                width = height;
                break;
        }
        // Centres the room inside its maxWidth×maxHeight cell, with integer division. For example,
        // maxWidth 30 and width 21 give an x offset of 4. A room wider than the cell gets an
        // offset of zero or less and extends past the cell's edge.
        startPointOffset = Vector3Int.right * (maxWidth - width) / 2 + Vector3Int.up * (maxHeight - height) / 2;
    }
    #endregion
    #region 生成特殊矩形
    #region 生成基础矩形
    /// <summary>
    /// Paints the current room using width, height and startPointOffset from the last InitRectangle
    /// call. For example, a 5×4 room gets 14 wall cells and 6 floor cells.
    /// </summary>
    public void GenerateBasicRectangle()
    {
        isEmptyRoom = true;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Only the outermost ring of cells becomes wall, using the current scene's
                // bottom-wall tile. Everything inside gets that scene's first ground variant.
                if (i == 0 || j == 0 || i == width - 1 || j == height - 1)
                {
                    bottomWallTilemap.SetTile(new Vector3Int(i + startPointOffset.x, j + startPointOffset.y, 0), bottomWallTilebase[CurrentScene]);
                }
                else
                {
                    groundTilemap.SetTile(new Vector3Int(i + startPointOffset.x, j + startPointOffset.y, 0), groundTilebaseList[CurrentScene][0]);
                }
            }
        }
    }
    #endregion
    #endregion
}
