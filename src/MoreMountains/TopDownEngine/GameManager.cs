/*
 * Keeps game-wide state that outlives scenes: the frame rate, saved settings, run counters, the
 * selected character, and static flags for new game, coin setup, playing and dying. Start loads
 * the settings file and the saved CharacterId, and UpdateEveryDayData refills the daily
 * free-essence count once per day. Pause, UnPause, Quit and Restart can be called directly or
 * arrive as TopDownEngineEvent messages, which the manager receives only while it is enabled. Quit
 * and Restart both wipe the run's saved folders and counters but set different flags.
 */
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;
using System;

namespace MoreMountains.TopDownEngine
{
    [AddComponentMenu("TopDown Engine/Managers/Game Manager")]
    /// <summary>
    /// The game manager is a persistent singleton that handles points and time
    /// </summary>
    public class GameManager : MMPersistentSingleton<GameManager>, MMEventListener<MMGameEvent>, MMEventListener<TopDownEngineEvent>
    {
        [Header("Settings")]
        public GameSettings Settings;
        public int TargetFrameRate = 300;

        /// <summary>
        /// Both constants address the single settings save that SaveGameSettings, LoadGameSettings
        /// and ResetGameSettings share.
        /// </summary>
        protected const string _saveFolderName = "Settings/";
        protected const string _saveFileName = "game.settings";

        [Header("Record")]
        public int PassRoomCount;
        public int DefeatBossCount;
        public int GainArtifactCount;
        public int CharacterId;
        public int ArtifactRewardCounter;
        public int AdRespawnTimes;
        
        [Header("FreeSpaceEssence")]
        public int FreeSpaceEssenceTimes;
        
        public GameState GameState;

        /// <summary>
        /// These static flags can be read from any scene without a GameManager reference; Quit and
        /// Restart both set NewGame and clear IsDying.
        /// </summary>
        public static bool NewGame;
        
        public static bool InitCoin;
        
        public static bool IsGaming = false;
        public static bool IsDying = false;

        public bool Paused { get; set; }


        /// <summary>
        /// On start we set our target frame rate and load our settings
        /// </summary>
        protected virtual void Start()
        {
            Application.targetFrameRate = TargetFrameRate;
            LoadGameSettings();
            // Reads the key ChangeCharacter writes, so the last chosen character comes back when
            // this starts.
            CharacterId = ES3.Load<int>("CharacterId");
            IsDying = false;
        }


        /// <summary>
        /// Puts the timescale back to normal and unpauses
        /// </summary>
        public virtual void Reset()
        {
            Time.timeScale = 1f;
            Paused = false;
        }

        public void UpdateEveryDayData()
        {
            // Refills the count when the stored day-of-year differs from today's and keeps the
            // saved remaining count otherwise. Example: a stored day of 45 read on day 46 resets
            // the count to GameConstants.Free_SpaceEssence_Times and stores 46.
            if (ES3.Load<int>("FreeSpaceEssenceDay") == -1 || ES3.Load<int>("FreeSpaceEssenceDay") != DateTime.Now.DayOfYear)
            {
                FreeSpaceEssenceTimes = GameConstants.Free_SpaceEssence_Times;
                ES3.Save<int>("FreeSpaceEssenceDay",DateTime.Now.DayOfYear);
                ES3.Save<int>("FreeSpaceEssenceTimes",FreeSpaceEssenceTimes);
            }
            else
            {
                FreeSpaceEssenceTimes = ES3.Load<int>("FreeSpaceEssenceTimes");
            }
        }
        
        /// <summary>
        /// Pauses the game and triggers events
        /// </summary>
        public virtual void Pause()
        {
            // Works as a toggle: if time is already frozen, control goes to UnPause instead of
            // freezing again.
            if (Time.timeScale > 0f)
            {
                MMTimeScaleEvent.Trigger(MMTimeScaleMethods.For, 0f, 0f, false, 0f, true);
                Paused = true;
            }
            else
            {
                UnPause();
            }

            // Character pause is toggled only in the scene named scene_game; in other scenes only
            // the time scale changes.
            if (Singleton<LoadingManager>.Get().curSceneName.Equals("scene_game"))
            {
                LevelManager.Instance.ToggleCharacterPause();
            }
        }

        /// <summary>
        /// Restores the time scale
        /// </summary>
        public virtual void UnPause()
        {
            MMTimeScaleEvent.Trigger(MMTimeScaleMethods.Unfreeze, 1f, 0f, false, 0f, false);
            Paused = false;
            
            if (Singleton<LoadingManager>.Get().curSceneName.Equals("scene_game"))
            {
                LevelManager.Instance.ToggleCharacterPause();
            }
        }

        /// <summary>
        /// Resets the game state, unpauses and clears the run's saves
        /// </summary>
        public virtual void Quit()
        {
            // Returns to an idle, not-playing state, and UnPause runs before the saves are
            // cleared.
            NewGame = true;
            IsGaming = false;
            IsDying = false;
            GameState = GameState.GameState_Idle;
            UnPause();

            ResetAllSaves();
        }

        public virtual void Restart()
        {
            // Same as Quit, except that InitCoin and IsGaming are set to true.
            NewGame = true;
            InitCoin = true;
            IsGaming = true;
            IsDying = false;
            GameState = GameState.GameState_Idle;
            UnPause();

            ResetAllSaves();
        }
        
        public virtual void ResetAllSaves()
        {
            // Deletes the Artifact and Inventory save folders and zeroes the run counters, while
            // AdRespawnTimes is refilled to 3; CharacterId and settings are left alone.
            MMSaveLoadManager.DeleteSaveFolder("Artifact");
            MMSaveLoadManager.DeleteSaveFolder("Inventory");
            PassRoomCount = 0;
            DefeatBossCount = 0;
            GainArtifactCount = 0;
            AdRespawnTimes = 3;
        }

        #region Settings

        protected virtual void SetAimAssist(bool status)
        {
            Settings.AimAssist = status;
            SaveGameSettings();
        }

        protected virtual void SetBloom(bool status)
        {
            Settings.Bloom = status;
            SaveGameSettings();
            // Bloom is applied to the camera right after saving, while aim assist only changes the
            // stored setting.
            CinemachineCameraController.Get().SetBloom(Settings.Bloom);
        }

        public void SwitchAimAssist()
        {
            // Each Switch call flips the current value and saves it at once.
            SetAimAssist(!Settings.AimAssist);
        }

        public void SwitchBloom()
        {
            SetBloom(!Settings.Bloom);
        }
        
        protected virtual void SaveGameSettings()
        {
            MMSaveLoadManager.Save(Settings, _saveFileName, _saveFolderName);
        }

        protected virtual void LoadGameSettings()
        {
            // If no saved file loads, Settings keeps its inspector values and nothing is written.
            GameSettings loadedSettings = (GameSettings)MMSaveLoadManager.Load(typeof(GameSettings), _saveFileName, _saveFolderName);
            if (loadedSettings != null)
            {
                Settings = loadedSettings;
                // The camera controller may not exist yet at startup, so bloom is applied only
                // when it is found.
                if (CinemachineCameraController.Get() != null)
                {
                    CinemachineCameraController.Get().SetBloom(Settings.Bloom);
                }
            }
        }
        
        protected virtual void ResetGameSettings()
        {
            // Deletes only the file; the Settings in memory stay as they are.
            MMSaveLoadManager.DeleteSave(_saveFileName, _saveFolderName);
        }

        #endregion

        #region Events

        /// <summary>
        /// Represents what happens on a MMGameEvent
        /// </summary>
        /// <param name="gameEvent">Game event.</param>
        public virtual void OnMMEvent(MMGameEvent gameEvent)
        {
            
        }

        public virtual void OnMMEvent(TopDownEngineEvent engineEvent)
        {
            // Handles only Pause, UnPause, Quit and Restart; LevelStart, LevelEnd, PlayerDeath and
            // RespawnStarted do nothing here.
            switch (engineEvent.EventType)
            {
                case TopDownEngineEventTypes.Pause:
                    Pause();
                    break;
                
                case TopDownEngineEventTypes.UnPause:
                    UnPause();
                    break;
                
                case TopDownEngineEventTypes.Quit:
                    Quit();
                    break;
                
                case TopDownEngineEventTypes.Restart:
                    Restart();
                    break;
            }
        }
        /// <summary>
        /// On enable, we start listening to various events
        /// </summary>
        protected virtual void OnEnable()
        {
            // Paired with the calls in OnDisable, so a disabled manager receives no more events.
            this.MMEventStartListening<MMGameEvent>();
            this.MMEventStartListening<TopDownEngineEvent>();
        }

        /// <summary>
        /// On disable, we stop listening to various events
        /// </summary>
        protected virtual void OnDisable()
        {
            this.MMEventStopListening<MMGameEvent>();
            this.MMEventStopListening<TopDownEngineEvent>();
        }

        #endregion
    }
}
