// Stand-in for Unity's AudioSource (engine stand-in): plays nothing; isPlaying lasts the clip's length (or forever when looping) on unscaled time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;

        private bool _playing;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;
        private float _oneShotEnd = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                bool main = _playing && clip != null && (loop || now < _startTime + clip.length / System.Math.Max(System.Math.Abs(pitch), 1E-05f));
                return main || now < _oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                float elapsed = _paused ? _pausedAt : _playing ? Time.unscaledTime - _startTime : 0f;
                return clip != null && loop && clip.length > 0f ? elapsed % clip.length : elapsed;
            }
        }

        public void Play()
        {
            if (_paused)
            {
                UnPause();
                return;
            }
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!_playing)
            {
                return;
            }
            _pausedAt = Time.unscaledTime - _startTime;
            _playing = false;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused)
            {
                return;
            }
            _startTime = Time.unscaledTime - _pausedAt;
            _playing = true;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                _oneShotEnd = System.Math.Max(_oneShotEnd, Time.unscaledTime + clip.length);
            }
        }
    }
}
