// Stand-in for Unity's AudioSource (engine stand-in): plays nothing; isPlaying lasts the clip's length (or forever when looping) on unscaled time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;

        private bool _playing;
        private float _startTime;

        public bool isPlaying => _playing && clip != null
            && (loop || Time.unscaledTime < _startTime + clip.length / System.Math.Max(System.Math.Abs(pitch), 1E-05f));

        public void Play()
        {
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
