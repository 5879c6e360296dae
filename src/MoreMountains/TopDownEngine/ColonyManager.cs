/*
 * Sets up the colony scene. On Start it refreshes the daily counters in GameManager, spawns the
 * one player character picked by GameManager.CharacterId, confines the camera and points it at
 * that player, and unlocks characters from saved flags. ChangeCharacter swaps that player for
 * another prefab at the same position and rotation, then saves the choice. Each frame, Update
 * keeps the Guide transform above the player and turned toward Portal. Players holds at most one
 * character, and every index into PlayerPrefabs or CharacterRoot that comes from CharacterId
 * subtracts one.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Cinemachine;
using MoreMountains.Tools;

namespace MoreMountains.TopDownEngine
{
	public class ColonyManager : MMSingleton<ColonyManager>
	{
		[Header("Instantiate Characters")]
		[MMInformation("The LevelManager is responsible for handling spawn/respawn, checkpoints management and level bounds. Here you can define one or more playable characters for your level..",MMInformationAttribute.InformationType.Info,false)]
		public Character[] PlayerPrefabs;
		public TalkingObjectCharacter[] CharacterRoot;
		[Header("Checkpoints")] 
		public CheckPoint InitialSpawnPoint;
		[Header("Guide")]
		public Transform Guide;
		public Transform Portal;
		/// <summary>
		/// Lifts the guide 0.7 units above the player's pivot, and the rotation offset adds 90
		/// degrees about z to the computed heading.
		/// </summary>
		protected Vector3 _characterModelPosOffset = Vector3.up * 0.7f;
		protected Vector3 _characterModelRotOffset = Vector3.forward * 90;

		/// <summary>
		/// Reads the BoxCollider fetched in Awake, so it only works after Awake has run and when
		/// this object has a BoxCollider.
		/// </summary>
		public Bounds LevelBounds { get { return _collider.bounds; } }
		public Collider BoundsCollider {get; protected set;}
		
		protected BoxCollider _collider;
		protected Vector3 _initialSpawnPointPosition;
		public bool AutoAttributePlayerIDs = true;
		/// the list of characters instantiated at game start
		public List<Character> Players { get; protected set; }
		
		/// <summary>
		/// On Awake we grab our collider
		/// </summary>
		protected override void Awake()
		{
			base.Awake ();
			_collider = GetComponent<BoxCollider>();
			BoundsCollider = _collider;
		}

		protected virtual void Start()
		{
			GameManager.Instance.UpdateEveryDayData();
			Initialization();
		}

		protected virtual void Update()
		{
			if (Players.Count > 0)
			{
				Guide.position = Players[0].transform.position + _characterModelPosOffset;
				// Puts the portal in the player's local space, where Atan2(x, y) measures the
				// angle from local up toward local x. Example: a portal straight along local x
				// gives 90, so z becomes -90 + 90 = 0; a portal straight along local y gives 0, so
				// z is 90.
				var relativePos = Players[0].transform.InverseTransformPoint(this.Portal.position);
				var angle = Mathf.Atan2(relativePos.x, relativePos.y) * Mathf.Rad2Deg;
				Guide.localEulerAngles = Vector3.forward * -angle + _characterModelRotOffset;
			}
		}

		/// <summary>
		/// Triggers initialization
		/// </summary>
		protected virtual void Initialization()
		{
			InputManager.Instance.SetMovement(Vector2.zero);
			Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Colony);
			
			// The confiner is set before spawning, so the camera is bounded by this object's
			// collider as soon as it starts following.
			MMCameraEvent.Trigger(MMCameraEventTypes.SetConfiner,null,BoundsCollider);
			
			// Without a checkpoint the player is created at the world origin.
			_initialSpawnPointPosition = InitialSpawnPoint == null ? Vector3.zero : InitialSpawnPoint.transform.position;
			InstantiatePlayableCharacters();
			SpawnSingleCharacter();
			
			// Reads Players[0], so PlayerPrefabs must be non-empty and CharacterId in range by
			// this point.
			MMCameraEvent.Trigger(MMCameraEventTypes.SetTargetCharacter,Players[0].CameraTarget.transform, null);
			MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing, null, null);
			
			MMGameEvent.Trigger("CameraBound");
			
			// Hides the CharacterRoot entry for the active character, where CharacterId 1 is index
			// 0; ChangeCharacter shows it again when the player switches away.
			CharacterRoot[GameManager.Instance.CharacterId -1].gameObject.SetActive(false);
			// Checks only the first five saved unlock flags, so CharacterRoot and
			// Datas.CharacterUnlock each need at least five entries.
			for (int i = 0; i < 5; i++)
			{
				if(ES3.Load<bool>(Datas.CharacterUnlock[i]))
				{
					CharacterRoot[i].Unlock();
				}
			}
		}

		/// <summary>
		/// Instantiates the new playable characters.
		/// </summary>
		protected virtual void InstantiatePlayableCharacters()
		{
			// Players is created before the null check, so after this call it is never null, at
			// worst empty.
			Players = new List<Character>();
			if (PlayerPrefabs == null) { return; }
			if (PlayerPrefabs.Count() != 0)
			{
				// Spawns only the prefab at CharacterId - 1; for CharacterId 2 that is
				// PlayerPrefabs[1].
				Character instantiatedPlayer = Instantiate(PlayerPrefabs[GameManager.Instance.CharacterId -1], _initialSpawnPointPosition, Quaternion.identity);
				instantiatedPlayer.name = PlayerPrefabs[GameManager.Instance.CharacterId -1].name;
				Players.Add(instantiatedPlayer);
				if (instantiatedPlayer.CharacterType != Character.CharacterTypes.Player)
				{
					Debug.LogWarning("LevelManager : The Character you've set in the LevelManager isn't a Player, which means it's probably not going to move. You can change that in the Character component of your prefab.");
				}
			}	
		}

		/// <summary>
		/// Spawns a single character and positions it on the characters set up in the level manager
		/// </summary>
		protected virtual void SpawnSingleCharacter()
		{
			// With no InitialSpawnPoint the player stays where InstantiatePlayableCharacters
			// placed it.
			if (InitialSpawnPoint != null)
			{
				InitialSpawnPoint.SpawnPlayer(Players[0]);
				return;
			}
		}

		public void ChangeCharacter(int index)
		{
			// The transform can still be read after Destroy because Unity removes the object at
			// the end of the frame, which lets the new character copy its pose.
			Transform tr = Players[0].transform;
			Destroy(Players[0].gameObject);
			Players.Clear();
			
			Character instantiatedPlayer = Instantiate(PlayerPrefabs[index -1], tr.position, tr.rotation);
			instantiatedPlayer.name = PlayerPrefabs[index -1].name;
			Players.Add(instantiatedPlayer);
			
			MMCameraEvent.Trigger(MMCameraEventTypes.SetTargetCharacter,Players[0].CameraTarget.transform, null);
			MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing, null, null);
			
			// Order matters here: the old character's root is shown again while CharacterId still
			// holds the old value. CharacterId is then updated and saved under the key
			// GameManager.Start reads, and the new character's root is hidden.
			CharacterRoot[GameManager.Instance.CharacterId -1].gameObject.SetActive(true);
			GameManager.Instance.CharacterId = index;
			ES3.Save("CharacterId",index);
			
			CharacterRoot[GameManager.Instance.CharacterId -1].gameObject.SetActive(false);
			Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateDashMask,1f);
		}

		/// <summary>
		/// Takes a zero-based index into CharacterRoot, unlike the 1-based index ChangeCharacter
		/// takes.
		/// </summary>
		public void UnlockCharacter(int index)
		{
			CharacterRoot[index].Unlock();
		}
	}
}
