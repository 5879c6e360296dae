/*
 * Runs one level. Start spawns the chosen player prefab, collects the checkpoints sorted by their
 * order and picks up the shared GamePool. The sized Initialization overload then sets the camera
 * bounds, moves the player to its checkpoint, hands out saved temporary weapons and starts camera
 * following. The reward methods split coin values into four denominations and scatter pooled
 * pickups around a position, all using the same random-offset recipe. Level changes, player death
 * and respawn run through TopDownEngineEvent listening and short coroutines, and most spawn and
 * camera calls need GamePool and Players[0] to exist first.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;				// this lets us use lists
using System.Linq;								// required to use the list extension orderby
using PathologicalGames;
using MoreMountains.Tools;

namespace MoreMountains.TopDownEngine
{	
	/// <summary>
	/// The LevelManager is responsible for spawning the characters, storing checkpoint information. 
	/// </summary>
	[AddComponentMenu("TopDown Engine/Managers/Level Manager")]
	public class LevelManager : MMSingleton<LevelManager>,MMEventListener<TopDownEngineEvent>
	{
        [Header("Instantiate Characters")]
        [MMInformation("The LevelManager is responsible for handling spawn/respawn, checkpoints management and level bounds. Here you can define one or more playable characters for your level..", MMInformationAttribute.InformationType.Info,false)]
        public Character[] PlayerPrefabs;

        public bool AutoAttributePlayerIDs = true;

		[Header("Reward prefabs")]
		public GameObject[] CoinPrefabs;
		/// <summary>
		/// Per-axis range that scales each drop's random direction; with both z components at 0 the
		/// drops stay in the XY plane.
		/// </summary>
		public Vector3 PrefabDropMinDistance = new Vector3(2, 2, 0);
		public Vector3 PrefabDropMaxDistance = new Vector3(3, 3, 0);
		/// <summary>
		/// Index 1 is dropped by enemies and bosses, index 0 by challenge rooms.
		/// </summary>
		public GameObject[] AmmoPrefab;
		public GameObject ArmorPrefab;
		/// <summary>
		/// Only index 0 is spawned, by challenge rooms.
		/// </summary>
		public GameObject[] AidPrefabs;
		public GameObject KeyPrefab;
        
        [Space(10)]
        [Header("Intro and Outro durations")]
        [MMInformation("Here you can specify the length of the fade in and fade out at the start and end of your level. You can also determine the delay before a respawn.",MMInformationAttribute.InformationType.Info,false)]
        public float IntroFadeDuration = 1f;
        /// <summary>
        /// Used both as the outro fade length and as the wait before the next scene loads.
        /// </summary>
        public float OutroFadeDuration = 1f;
        public MMTween.MMTweenCurve FadeCurve = MMTween.MMTweenCurve.EaseInCubic;
        public float RespawnDelay = 2f;
        
        [Header("Respawn Loop")]
        public float DelayBeforeDeathScreen = 1f;
        
        [Header("Checkpoints")]
        public CheckPoint InitialSpawnPoint;
        public CheckPoint CurrentCheckpoint;
		
		[Header("Points of Entry")] 
		public Transform[] PointsOfEntry;
		/// <summary>
		/// Sent with the outro fade event so that only the matching fader reacts.
		/// </summary>
		public int FaderID;
        
        /// Gets the level's bounds
        public virtual Bounds LevelBounds
        {
            // Reads the BoxCollider fetched in Awake; its size and center come from the sized
            // Initialization overload.
            get { return _collider.bounds; }
        }
        
        /// Gets set and returns a BoundsCollider 
        public virtual UnityEngine.Collider BoundsCollider { get; protected set; }
 
        
        /// Returns the time since last level load.
        public virtual System.TimeSpan RunningTime { get { return System.DateTime.UtcNow - _started; } }
        /// <summary>
        /// Reference time for RunningTime, set in Initialization and in Update.
        /// </summary>
        protected System.DateTime _started;
        protected BoxCollider _collider;
        /// <summary>
        /// Only assigned in the sized Initialization overload, so InstantiatePlayableCharacters
        /// places the player at whatever value it holds when Start runs.
        /// </summary>
        protected Vector3 _initialSpawnPointPosition;
	
        /// List of checkpoints
        public virtual List<CheckPoint> Checkpoints { get; protected set; }
        /// List of players
        public virtual List<Character> Players { get; protected set; }
		/// <summary>
		/// Filled in Initialization; every pooled spawn and despawn below goes through it.
		/// </summary>
		public PathologicalGames.SpawnPool GamePool;
        /// The player(s)' boss
        public virtual Character Boss { get; set; }
        /// The last killing character
        public virtual Character KillPlayerCharacter { get; set; } 

        /// <summary>
        /// Gets the collider component.
        /// </summary>
        protected override void Awake()
        {
            base.Awake ();
            // Requires a BoxCollider on the same GameObject, because LevelBounds and the sized
            // Initialization overload use it.
            _collider = GetComponent<BoxCollider>();
        }
        
        /// <summary>
        /// On start we call our initialization method
        /// </summary>
        protected virtual void Start()
        {
            GameManager.Instance.UpdateEveryDayData();
            InputManager.Instance.SetMovement(Vector2.zero);
            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Game);
            
            // Fires before any player exists, so "Load" listeners can't rely on Players.
            MMGameEvent.Trigger("Load");

            // instantiates the players, puts them at their respective start positions and initializes their input (for split screen)
            InstantiatePlayableCharacters();
            
            // Runs after the players are created and before "GenerateMap", so that map listeners
            // find Checkpoints and GamePool already set.
            Initialization();
			
			MMGameEvent.Trigger("GenerateMap");
        }

        /// <summary>
        /// Instantiates the playable character.
        /// </summary>
        protected virtual void InstantiatePlayableCharacters()
        {
            Players = new List<Character>();
         
            // With an empty array Players stays empty, but later code that reads Players[0]
            // expects at least one prefab.
            if (PlayerPrefabs.Count() == 0) { return; }
            
            // CharacterId is 1-based: an id of 1 selects PlayerPrefabs[0].
            Character newPlayer = Instantiate(PlayerPrefabs[GameManager.Instance.CharacterId-1], _initialSpawnPointPosition, Quaternion.identity);
            // Reuses the prefab name so the instance loses Unity's "(Clone)" suffix.
            newPlayer.name = PlayerPrefabs[GameManager.Instance.CharacterId - 1].name;
            Players.Add(newPlayer);

            if (newPlayer.CharacterType != Character.CharacterTypes.Player)
            {
                Debug.LogWarning("LevelManager : The Character you've set in the LevelManager isn't a Player, which means it's probably not going to move. You can change that in the Character component of your prefab.");
            }
        }

        /// <summary>
        /// Assigns respawnable objects to checkpoints
        /// </summary>
	    protected virtual void CheckpointAssignment()
	    {
		    // we get all the respawnable objects by type
		    var respawnableObjects = from mono in FindObjectsOfType<MonoBehaviour>() where mono is Respawnable select mono;

		    // we assign each of these objects respectively to their checkpoint
		    foreach (Respawnable respawnableObject in respawnableObjects.OfType<Respawnable>())
		    {
			    // we check if this object has been tagged as always respawning
			    for (int i = Checkpoints.Count - 1; i >= 0; i--)
			    {
				    // An object with no AutoRespawn, or one flagged to always respawn, is assigned
				    // to every checkpoint; otherwise it is assigned only to the checkpoints it
				    // lists.
				    AutoRespawn autoRespawn = (respawnableObject as MonoBehaviour).GetComponent<AutoRespawn>();
				    
				    // we try to find out which checkpoint this object is associated with
				    if (autoRespawn == null)
				    {
					    Checkpoints[i].AssignObjectToCheckPoint(respawnableObject);
				    }
				    else if (autoRespawn.IgnoreCheckpointsAlwaysRespawn)
				    {
					    Checkpoints[i].AssignObjectToCheckPoint(respawnableObject);
				    }
				    else if (autoRespawn.AssociatedCheckpoints.Contains(Checkpoints[i]))
				    {
					    Checkpoints[i].AssignObjectToCheckPoint(respawnableObject);
				    }

			    }
		    }
	    }

        /// <summary>
        /// Sets initial values and resets the world
        /// </summary>
        protected virtual void Initialization()
        {
	        // Sorted by ascending CheckPointOrder, and CheckpointAssignment walks the list from
	        // the highest order down.
	        Checkpoints = FindObjectsOfType<CheckPoint>().OrderBy(o => o.CheckPointOrder).ToList();
	        _started = System.DateTime.UtcNow;
            // Relies on a pool registered under the name "GamePool".
            GamePool = PoolManager.Pools["GamePool"];
        }
        
        /// <summary>
        /// Initializes various properties of the level manager
        /// </summary>
        /// <param name="size">Size of the level</param>
        /// <param name="center">Center of the level</param>
        /// <param name="checkPoint">Checkpoint to spawn the character at</param>
	    public virtual void Initialization(Vector3 size, Vector3 center, CheckPoint checkPoint)
	    {	        
		    // Adds one unit of margin on each side: a size of (20, 10, 0) gives a collider of (22,
		    // 12, 2).
		    _collider.size = size + Vector3.one * 2;
		    // Treats center as the lower-left corner, with z fixed at 0: size (20, 10) and center
		    // (0, 0) give (10, 5, 0), so the bounds run from -1 to 21 on x.
		    _collider.center = new Vector3(size.x / 2  + center.x, size.y / 2 + center.y);

		    BoundsCollider = _collider;
		    
		    MMCameraEvent.Trigger(MMCameraEventTypes.SetConfiner, null, BoundsCollider);

		    InitialSpawnPoint = checkPoint;
		    
		    _initialSpawnPointPosition = InitialSpawnPoint == null
			    ? Vector3.zero
			    : InitialSpawnPoint.transform.position;
            // Needs Players[0] from InstantiatePlayableCharacters; it runs before checkpoint
            // assignment and the LevelStart event.
            SpawnSingleCharacter();
            
            CheckpointAssignment();
            
            // we trigger a level start event
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.LevelStart, null);
            
            // we start listening for the camera to start
            MMCameraEvent.Trigger(MMCameraEventTypes.SetTargetCharacter, Players[0].CameraTarget.transform, null);
            MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing, null, null);
	        MMGameEvent.Trigger("CameraBound");
	    }

	    /// <summary>
	    /// Handles the initial spawning of the single player controlled character
	    /// </summary>
	    protected virtual void SpawnSingleCharacter()
	    {
		    // we spawn a character at the first checkpoint; without one it stays at the origin
		    if (InitialSpawnPoint != null) { InitialSpawnPoint.SpawnPlayer(Players[0]); }
		    
			List<string> _weaponPaths = new List<string>();
			// Each of the three slots is checked in turn, and its flag is cleared once it is read,
			// so a saved temporary weapon is handed out only once.
			if (ES3.Load<bool>(Datas.TemporaryWeaponActived[0]))
			{
				// The level is padded to two digits, so a level of 5 becomes "05".
				_weaponPaths.Add("Data/" + "data_weapon_" + "08_" + ES3.Load<int>(Datas.TemporaryWeaponLv[0]).ToString("00"));
				ES3.Save<bool>(Datas.TemporaryWeaponActived[0], false);
			}
			if (ES3.Load<bool>(Datas.TemporaryWeaponActived[1]))
			{
				_weaponPaths.Add("Data/" + "data_weapon_" + "10_" + ES3.Load<int>(Datas.TemporaryWeaponLv[1]).ToString("00"));
				ES3.Save<bool>(Datas.TemporaryWeaponActived[1], false);
			}
			if (ES3.Load<bool>(Datas.TemporaryWeaponActived[2]))
			{
				_weaponPaths.Add("Data/" + "data_weapon_" + "04_" + ES3.Load<int>(Datas.TemporaryWeaponLv[2]).ToString("00"));
				ES3.Save<bool>(Datas.TemporaryWeaponActived[2], false);
			}
			// Weapons drop 2 units below the player: one directly below, two at x -1.5 and +1.5,
			// or three at x -3, 0 and +3, in slot order.
			switch (_weaponPaths.Count)
			{
				case 1:
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[0]).Prefab, Players[0].transform.position - Vector3.up * 2f, Quaternion.identity);
					break;
				case 2:
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[0]).Prefab, Players[0].transform.position - Vector3.up * 2f - Vector3.right * 1.5f, Quaternion.identity);
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[1]).Prefab, Players[0].transform.position - Vector3.up * 2f + Vector3.right * 1.5f, Quaternion.identity);
					break;
				case 3:
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[0]).Prefab, Players[0].transform.position - Vector3.up * 2f - Vector3.right * 3f, Quaternion.identity);
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[1]).Prefab, Players[0].transform.position - Vector3.up * 2f, Quaternion.identity);
					Instantiate(Resources.Load<InventoryWeapon>(_weaponPaths[2]).Prefab, Players[0].transform.position - Vector3.up * 2f + Vector3.right * 3f, Quaternion.identity);
					break;
				default:
					break;
			}
	    }
		
		public virtual void SpawnCoinReward(int value, Vector3 pos)
		{
			// This splits the value greedily from the largest denomination (index 3) down to index
			// 0, and any remainder below Coin_Values[0] is dropped. With the coin values 1, 4, 9
			// and 16, a value of 62 gives 3×16, 1×9, 1×4 and 1×1. CoinPrefabs[i] must match
			// Coin_Values[i].
			int[] _coinCounts = new int[4];
			// With the coin values above, a value of 62 gives counts of 1, 1, 1 and 3 for indices
			// 0 to 3.
			_coinCounts[3] = value / GameConstants.Coin_Values[3];
			value -= GameConstants.Coin_Values[3] * _coinCounts[3];
			_coinCounts[2] = value / GameConstants.Coin_Values[2];
			value -= GameConstants.Coin_Values[2] * _coinCounts[2];
			_coinCounts[1] = value / GameConstants.Coin_Values[1];
			value -= GameConstants.Coin_Values[1] * _coinCounts[1];
			_coinCounts[0] = value / GameConstants.Coin_Values[0];
			for (int i = 0; i < _coinCounts.Length; i++)
			{
				for (int j = 0; j < _coinCounts[i]; j++)
				{
					// Indices line up with the counts, so CoinPrefabs needs at least four entries.
					var _coin = GamePool.Spawn(CoinPrefabs[i]);
					// The random direction is normalized, scaled per axis by a distance between
					// the min and max, and its y is made non-negative. For example, (0.6, -0.8, 0)
					// scaled by (2.5, 3, 0) gives (1.5, -2.4, 0), which becomes (1.5, 2.4, 0).
					var _offset = UnityEngine.Random.insideUnitSphere;
					_offset.Normalize();
					var _distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
					_offset = Vector3.Scale(_offset, _distance);
					_offset.y = Mathf.Abs(_offset.y);
					_coin.position = pos + _offset;
				}
			}
		}

		public virtual void SpawnEnemyReward(bool isElite, Vector3 pos)
		{
			// Elite enemies use their own fixed coin total, which is split exactly like in
			// SpawnCoinReward.
			int _value = isElite ? GameConstants.Reward_Coin_EliteEnemy : GameConstants.Reward_Coin_Enemy;
			int[] _coinCounts = new int[4];
			_coinCounts[3] = _value / GameConstants.Coin_Values[3];
			_value -= GameConstants.Coin_Values[3] * _coinCounts[3];
			_coinCounts[2] = _value / GameConstants.Coin_Values[2];
			_value -= GameConstants.Coin_Values[2] * _coinCounts[2];
			_coinCounts[1] = _value / GameConstants.Coin_Values[1];
			_value -= GameConstants.Coin_Values[1] * _coinCounts[1];
			_coinCounts[0] = _value / GameConstants.Coin_Values[0];
			for (int i = 0; i < _coinCounts.Length; i++)
			{
				for (int j = 0; j < _coinCounts[i]; j++)
				{
					var _coin = GamePool.Spawn(CoinPrefabs[i]);
					var _offset = UnityEngine.Random.insideUnitSphere;
					_offset.Normalize();
					var _distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
					_offset = Vector3.Scale(_offset, _distance);
					_offset.y = Mathf.Abs(_offset.y);
					_coin.position = pos + _offset;
				}
			}
			// Spawn 30% Ammo
			if (UnityEngine.Random.Range(0, 100) < GameConstants.DropRatio_Ammo)
			{
				var _ammo = GamePool.Spawn(AmmoPrefab[1]);
				var _offset = UnityEngine.Random.insideUnitSphere;
				_offset.Normalize();
				var _distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
				_offset = Vector3.Scale(_offset, _distance);
				_offset.y = Mathf.Abs(_offset.y);
				_ammo.position = pos + _offset;
			}
			// Rolled independently of the ammo roll, so one kill can drop both.
			if (UnityEngine.Random.Range(0, 100) < GameConstants.DropRatio_Key)
			{
				var _key = GamePool.Spawn(KeyPrefab);
				var _offset = UnityEngine.Random.insideUnitSphere;
				_offset.Normalize();
				var _distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
				_offset = Vector3.Scale(_offset, _distance);
				_offset.y = Mathf.Abs(_offset.y);
				_key.position = pos + _offset;
			}
		}

		public virtual void SpawnNormalRoomReward(Vector3 pos)
		{
			GameManager.Instance.PassRoomCount++;
			GameManager.Instance.ArtifactRewardCounter++;
			// The room-clear effect plays only when CurrentLevel isn't a multiple of
			// LevelCountPerScene and the counter equals battleRoomCount. With 5 levels per scene,
			// level 3 can play it, but level 5 always plays the scene-clear effect.
			Singleton<UINotify>.Get().SendNotification(TilemapManager.Instance.CurrentLevel % TilemapManager.Instance.LevelCountPerScene != 0
				&& GameManager.Instance.ArtifactRewardCounter == TilemapManager.Instance.battleRoomCount ? UIEvent.PlayRoomClearFx : UIEvent.PlaySceneClearFx);
		}

		public virtual void SpawnChallengeRoomReward(Vector3 pos)
		{
			// The roll is an integer from 0 to 99, split into five bands of 20: aid, coins, ammo,
			// keys and a weapon.
			int _roll = UnityEngine.Random.Range(0, 100);
			List<Transform> _rewards = new List<Transform>();
			if (_roll < 20)
			{
				_rewards.Add(GamePool.Spawn(AidPrefabs[0]));
				_rewards.Add(GamePool.Spawn(AidPrefabs[0]));
			}
			else if (_roll < 40)
			{
				// Counts per denomination index 0 to 3; with the values 1, 4, 9 and 16 this is
				// worth 2 + 0 + 9 + 64 = 75.
				int[] _coinCounts = new int[] { 2, 0, 1, 4 };
				for (int i = 0; i < _coinCounts.Length; i++)
				{
					for (int j = 0; j < _coinCounts[i]; j++)
					{
						_rewards.Add(GamePool.Spawn(CoinPrefabs[i]));
					}
				}
			}
			else if (_roll < 60)
			{
				_rewards.Add(GamePool.Spawn(AmmoPrefab[0]));
				_rewards.Add(GamePool.Spawn(AmmoPrefab[0]));
			}
			else if (_roll < 80)
			{
				_rewards.Add(GamePool.Spawn(KeyPrefab));
				_rewards.Add(GamePool.Spawn(KeyPrefab));
			}
			else
			{
				// The weapon is created with Instantiate instead of the pool, and its name comes
				// from the player's inventory, so Players[0] needs a CharacterInventory.
				_rewards.Add(Instantiate(Resources.Load<InventoryWeapon>("Data/" + "data_weapon_" + Players[0].GetComponent<CharacterInventory>().GetWeaponRewardName()).Prefab).transform);
			}
			// Every reward collected above is then scattered with the same offset recipe.
			if (_rewards.Count > 0)
			{
				for (int i = 0; i < _rewards.Count; i++)
				{
					var _offset = UnityEngine.Random.insideUnitSphere;
					_offset.Normalize();
					var _distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
					_offset = Vector3.Scale(_offset, _distance);
					_offset.y = Mathf.Abs(_offset.y);
					_rewards[i].position = pos + _offset;
				}
			}
		}

		public virtual void SpawnBossRoomReward(Vector3 pos)
		{
			GameManager.Instance.DefeatBossCount++;
			Singleton<UINotify>.Get().SendNotification(UIEvent.PlaySceneClearFx);
			// Range(1, 10) returns 1 to 9, so a CurrentTotalLevel of 3 gives 25 to 33 coins'
			// worth.
			int _value = 8 * TilemapManager.Instance.CurrentTotalLevel + UnityEngine.Random.Range(1, 10);
			int[] _coinCounts = new int[4];
			_coinCounts[3] = _value / GameConstants.Coin_Values[3];
			_value -= GameConstants.Coin_Values[3] * _coinCounts[3];
			_coinCounts[2] = _value / GameConstants.Coin_Values[2];
			_value -= GameConstants.Coin_Values[2] * _coinCounts[2];
			_coinCounts[1] = _value / GameConstants.Coin_Values[1];
			_value -= GameConstants.Coin_Values[1] * _coinCounts[1];
			_coinCounts[0] = _value / GameConstants.Coin_Values[0];
			Vector3 _offset;
			Vector3 _distance;
			for (int i = 0; i < _coinCounts.Length; i++)
			{
				for (int j = 0; j < _coinCounts[i]; j++)
				{
					var _coin = GamePool.Spawn(CoinPrefabs[i]);
					_offset = UnityEngine.Random.insideUnitSphere;
					_offset.Normalize();
					_distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
					_offset = Vector3.Scale(_offset, _distance);
					_offset.y = Mathf.Abs(_offset.y);
					// Coins and the artifact are shifted 5 units down from the scattered spot,
					// while the ammo below is not.
					_coin.position = pos + _offset - Vector3.up * 5f;
				}
			}

			var _artifact = GamePool.Spawn(MoreMountains.Tools.ArtifactObserver.GetArtifactPrefab());
			_offset = UnityEngine.Random.insideUnitSphere;
			_offset.Normalize();
			_distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
			_offset = Vector3.Scale(_offset, _distance);
			_offset.y = Mathf.Abs(_offset.y);
			_artifact.position = pos + _offset - Vector3.up * 5f;

			// Spawn 5 ammo
			for (int i = 0; i < 5; i++)
			{
				var _ammo = GamePool.Spawn(AmmoPrefab[1]);
				_offset = UnityEngine.Random.insideUnitSphere;
				_offset.Normalize();
				_distance = MMMaths.RandomVector3(PrefabDropMinDistance, PrefabDropMaxDistance);
				_offset = Vector3.Scale(_offset, _distance);
				_offset.y = Mathf.Abs(_offset.y);
				_ammo.position = pos + _offset;
			}
		}
		
		/// <summary>
		/// Moves the camera to zoom on the level exit or portal if you prefer
		/// </summary>
		public void ChangeCameraTarget(BoxCollider collider)
		{
			// Swaps the camera confiner to the given collider; RestoreCameraTarget puts back
			// BoundsCollider.
			MMCameraEvent.Trigger(MMCameraEventTypes.SetConfiner,null,collider);
		}

		/// <summary>
		/// Restores the camera's target to the player
		/// </summary>
		public void RestoreCameraTarget()
		{
			MMCameraEvent.Trigger(MMCameraEventTypes.SetConfiner,null,BoundsCollider);
		}
		
		public virtual void SpawnByPoolManager(GameObject obj)
		{
			GamePool.Spawn(obj);
		}
		
		public virtual void SpawnByPoolManager(GameObject obj, Vector3 pos, Quaternion rot)
		{
			GamePool.Spawn(obj, pos, rot);
		}
		
		public virtual void DespawnByPoolManager(Transform obj)
		{
			// Transforms not owned by the pool, such as weapons made with Instantiate, are
			// deactivated instead, so any transform can be passed.
			if (GamePool.IsSpawned(obj))
				GamePool.Despawn(obj);
			else
				obj.gameObject.SetActive(false);
		}

        /// <summary>
        /// Resets the running time reference once players exist
        /// </summary>
        public virtual void Update()
        {
            // Players stays null until InstantiatePlayableCharacters runs in Start.
            if (Players == null)
            {
                return;
            }
            
            _started = System.DateTime.UtcNow;
        }
        
        /// <summary>
        /// Goes to the level specified in parameters
        /// </summary>
        /// <param name="levelName"></param>
        public virtual void GotoLevel(string levelName)
        {
            // LevelEnd and "Save" listeners run before the coroutine disables the players.
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.LevelEnd, null);
            MMGameEvent.Trigger("Save");
            StartCoroutine(GotoLevelCo(levelName));
        }
        
        /// <summary>
        /// A coroutine used to trigger the outro fade, and go to the next level when it's done 
        /// </summary>
        /// <param name="levelName">The name of the level to load.</param>
        protected virtual IEnumerator GotoLevelCo(string levelName)
        {
			if (Players != null)
			{
				if (Players.Count > 0)
				{
					foreach (Character player in Players)
					{
						player.Disable();
					}
				}
			}
	                    
            // we trigger a fade out event
            MMFadeInEvent.Trigger(OutroFadeDuration, FadeCurve, FaderID);

            // WaitForSeconds uses scaled time and would never finish at a timeScale of 0, so the
            // wait is skipped while paused.
            if (Time.timeScale > 0.0f)
            {
                yield return new WaitForSeconds(OutroFadeDuration);    
            }

            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.UnPause, null);
            // A null or empty name sends the game back to "StartScreen".
            if (string.IsNullOrEmpty(levelName))
            {
                LoadingSceneManager.LoadScene("StartScreen");
            }
            else
            {
                LoadingSceneManager.LoadScene(levelName);
            }
        }

        /// <summary>
        /// Called when a player dies, starts the death sequence.
        /// </summary>
        /// <param name="character">The player character.</param>
        public virtual void PlayerDead(Character character)
        {
            StartCoroutine (PlayerDeadCo (character));
        }
        
        /// <summary>
        /// Called when a player dies, hides the game view and shows the respawn screen after a delay
        /// </summary>
        /// <returns>The dead co.</returns>
        /// <param name="character">Character.</param>
        protected virtual IEnumerator PlayerDeadCo(Character character)
        {
			// IsDying is set at once, while KillPlayerCharacter is only updated after the delay,
			// when the respawn view opens.
			GameManager.IsDying = true;
			Singleton<UINotify>.Get().SendNotification(UIEvent.HideView);
            MMCameraEvent.Trigger(MMCameraEventTypes.StartDying, null, null);
            yield return new WaitForSeconds(DelayBeforeDeathScreen);
			Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Respawn);
            KillPlayerCharacter = character;
        }
        
        /// <summary>
        /// Respawns the player.
        /// </summary>
        public virtual void Respawn()
        {
			GameManager.IsDying = false;
			Singleton<UINotify>.Get().SendNotification(UIEvent.ShowView);
			// Only the first player is respawned.
			Players[0].Respawn();
            MMCameraEvent.Trigger(MMCameraEventTypes.StopDying, null, null);
        }
        
        /// <summary>
        ///  Pause all characters, freeze time scale, and stops input from working
        /// </summary>
        public virtual void ToggleCharacterPause()
        {
	        foreach (Character player in Players)
	        {
		        CharacterPause pause = player.GetComponent<CharacterPause>();
		        // Stops the whole loop, so players after one that has no CharacterPause are left
		        // unchanged.
		        if (pause == null)
		        {
			        return;
		        }
		        if (GameManager.Instance.Paused) { pause.PauseCharacter(); }
		        else { pause.UnPauseCharacter(); }
	        }

        }

        /// <summary>
        /// Catches player death and respawn events and acts on them
        /// </summary>
        /// <param name="engineEvent">Engine event.</param>
        public virtual void OnMMEvent(TopDownEngineEvent engineEvent)
        {
            // Event types other than PlayerDeath and RespawnStarted are ignored.
            switch (engineEvent.EventType)
            {
				case TopDownEngineEventTypes.PlayerDeath:
					PlayerDead(engineEvent.OriginCharacter);
					break;
				case TopDownEngineEventTypes.RespawnStarted:
					Respawn();
					break;
            }
        }

		protected virtual void OnEnable()
		{
			// Listening follows the component's enabled state, so a disabled manager misses death
			// and respawn events.
			this.MMEventStartListening<TopDownEngineEvent> ();
		}

		protected virtual void OnDisable()
		{
			this.MMEventStopListening<TopDownEngineEvent> ();
		}
    }
}
