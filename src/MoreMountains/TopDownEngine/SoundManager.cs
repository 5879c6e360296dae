// The game's version of TopDownEngine's SoundManager: plays each clip on a new AudioSource (not pooled), by clip or by Audio_Type_Enum, and switches music and sfx.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    [AddComponentMenu("TopDown Engine/Managers/Sound Manager")]
    public class SoundManager : MMPersistentSingleton<SoundManager>
    {
        [Header("Settings")]
        public SoundSettings Settings = new SoundSettings();

        [Header("Clips")]
        // 下标为 Audio_Type_Enum 的值
        public AudioClip[] AudioTypeClips;

        /// <summary>
        /// Start loads from this folder and file, and SwitchMusicAndSfx saves to the same place, so
        /// a toggle made in one session is read back in the next.
        /// </summary>
        protected const string _saveFolderName = "Settings/";
        protected const string _saveFileName = "sound.settings";

        protected virtual void Start()
        {
            SoundSettings loaded = (SoundSettings)MMSaveLoadManager.Load(typeof(SoundSettings), _saveFileName, _saveFolderName);
            // When the load gives null, the Settings set in the inspector stay in use; any
            // PlaySound call made before Start also uses those.
            if (loaded != null)
            {
                Settings = loaded;
            }
        }

        /// <summary>
        /// 在指定位置播放；非循环的播完销毁，音效关闭时不播放
        /// </summary>
        public virtual AudioSource PlaySound(AudioClip sfx, Vector3 location, bool loop = false)
        {
            if (!Settings.SfxOn || sfx == null)
            {
                return null;
            }
            // Each call makes its own host object, so overlapping sounds play side by side. A
            // looping sound lives until its returned source is passed to StopLoopingSound.
            GameObject temporaryAudioHost = new GameObject("TempAudio");
            temporaryAudioHost.transform.position = location;
            AudioSource audioSource = temporaryAudioHost.AddComponent<AudioSource>();
            audioSource.clip = sfx;
            audioSource.loop = loop;
            audioSource.Play();
            if (!loop)
            {
                // The host is destroyed after the clip's length in seconds; for example, the host
                // of a 1.5 s clip goes 1.5 s after Play.
                Destroy(temporaryAudioHost, sfx.length);
            }
            return audioSource;
        }

        /// <summary>
        /// Plays at the manager's own position. A value outside AudioTypeClips gives null and plays
        /// nothing, and so does a slot left empty, because the clip overload rejects a null clip.
        /// </summary>
        public virtual AudioSource PlaySound(Audio_Type_Enum type, bool loop = false)
        {
            int index = (int)type;
            if (AudioTypeClips == null || index < 0 || index >= AudioTypeClips.Length)
            {
                return null;
            }
            return PlaySound(AudioTypeClips[index], transform.position, loop);
        }

        public virtual void StopLoopingSound(AudioSource source)
        {
            if (source != null)
            {
                source.Stop();
                // This destroys the whole host object, so pass only a source returned by
                // PlaySound; any other AudioSource would take its GameObject down with it.
                Destroy(source.gameObject);
            }
        }

        /// <summary>
        /// 音乐和音效一起开关，并存盘
        /// </summary>
        public virtual void SwitchMusicAndSfx()
        {
            Settings.MusicOn = !Settings.MusicOn;
            // Sfx copies the new music state, so mixed settings collapse: with music on and sfx
            // off, one call turns both off.
            Settings.SfxOn = Settings.MusicOn;
            MMSaveLoadManager.Save(Settings, _saveFileName, _saveFolderName);
        }
    }
}
