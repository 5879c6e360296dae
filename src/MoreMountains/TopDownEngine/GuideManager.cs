using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// This singleton sets up the guide level and instantiates the player.
    /// It also spawns the coin rewards dropped by enemies.
    /// </summary>
    public class GuideManager : MMSingleton<GuideManager>
    {
        [MMInformation("The LevelManager is responsible for handling spawn/respawn, checkpoints management and level bounds. Here you can define one or more playable characters for your level..", MMInformationAttribute.InformationType.Info, false)]
        [Header("Instantiate Characters")]
        public Character PlayerPrefab;
        [Header("Checkpoints")]
        public CheckPoint InitialSpawnPoint;
        public Vector3 PrefabDropMinDistance = new Vector3(2, 2, 0);
        public Vector3 PrefabDropMaxDistance = new Vector3(3, 3, 0);
        public Transform[] CoinPrefabs;
        
        protected BoxCollider _collider;
        protected Vector3 _initialSpawnPointPosition;

        /// <summary>
        /// The level's bounds
        /// </summary>
        public Bounds LevelBounds { get { return _collider.bounds; } }
        /// <summary>
        /// The level's bounds collider
        /// </summary>
        public Collider BoundsCollider { get; protected set; }
        /// <summary>
        /// The playable character
        /// </summary>
        public Character Player { get; protected set; }
        

        /// <summary>
        /// On Awake, we get the bounds
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // LevelBounds reads this, so the object needs a BoxCollider.
            _collider = GetComponent<BoxCollider>();
            BoundsCollider = _collider;
        }

        /// <summary>
        /// On Start, we initialize our instance
        /// </summary>
        protected virtual void Start()
        {
            // Runs in Start so other singletons have finished Awake first.
            Initialization();
        }

        /// <summary>
        /// Resets the input, opens the guide view, sets up the camera
        /// and instantiates the player character
        /// </summary>
        protected virtual void Initialization()
        {
            // Clears leftover movement input so the player doesn't start the level moving.
            MMSingleton<InputManager>.Instance.SetMovement(Vector2.zero);
            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Guide);
            MMCameraEvent.Trigger(MMCameraEventTypes.SetConfiner, null, BoundsCollider);
            // Without a spawn point the player stays at the origin.
            _initialSpawnPointPosition = (InitialSpawnPoint == null) ? Vector3.zero : InitialSpawnPoint.transform.position;
            InstantiatePlayableCharacter();
            SpawnSingleCharacter();
            // Player is created just above; a null PlayerPrefab makes this throw.
            MMCameraEvent.Trigger(MMCameraEventTypes.SetTargetCharacter, Player.CameraTarget.transform, null);
            MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing, null, null);
            MMGameEvent.Trigger("CameraBound");
        }

        /// <summary>
        /// Instantiates the playable character.
        /// </summary>
        protected virtual void InstantiatePlayableCharacter()
        {
            // playable character
            Player = Instantiate(PlayerPrefab, _initialSpawnPointPosition, Quaternion.identity);
        }

        /// <summary>
        /// Spawns a single player at the initial spawn point.
        /// </summary>
        protected virtual void SpawnSingleCharacter()
        {
            // if there's no specified initial spawn, we spawn our characters at 0,0,0
            if (InitialSpawnPoint != null)
            {
                InitialSpawnPoint.SpawnPlayer(Player);
                return;
            }
        }

        public virtual void SpawnEnemyReward(Vector3 pos)
        {
            int value = 150;
            int[] coinCounts = new int[4];
            // Splits 150 greedily from the highest coin value down. Any remainder not divisible by
            // Coin_Values[0] is dropped.
            coinCounts[3] = value / GameConstants.Coin_Values[3];
            value -= GameConstants.Coin_Values[3] * coinCounts[3];
            coinCounts[2] = value / GameConstants.Coin_Values[2];
            value -= GameConstants.Coin_Values[2] * coinCounts[2];
            coinCounts[1] = value / GameConstants.Coin_Values[1];
            value -= GameConstants.Coin_Values[1] * coinCounts[1];
            coinCounts[0] = value / GameConstants.Coin_Values[0];

            // coinCounts[i] indexes both Coin_Values and CoinPrefabs, so CoinPrefabs needs at least four
            // entries in the same order as the values.
            for(int i = 0; i < coinCounts.Length; i++)
            {
                for(int j = 0; j < coinCounts[i]; j++)
                {
                    Transform trans = Instantiate(CoinPrefabs[i]);
                    Vector3 dir = Random.insideUnitSphere;
                    dir.Normalize();
                    Vector3 distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
                    // This scales each axis separately, not a radius. With z limits of 0, the
                    // sphere's z part is lost, so the offset always lies in the XY plane.
                    dir.Scale(distance);
                    // Forces y up so coins always land on or above the drop point, never below.
                    dir.y = Mathf.Abs(dir.y);
                    trans.position = pos + dir;
                }
            }
        }
    }
}
