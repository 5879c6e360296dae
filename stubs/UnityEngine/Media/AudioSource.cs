// Stand-in for Unity's AudioSource (engine stand-in): plays nothing; isPlaying lasts the clip's length (or forever when looping) on unscaled time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;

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
    }
}
