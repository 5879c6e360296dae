// Stand-in for Unity's VideoPlayer (engine stand-in): plays until the host calls EndReached(), which raises loopPointReached.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public bool isLooping;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        // Stand-in only: the host's signal that the playing video reached its end.
        public void EndReached()
        {
            if (!isPlaying)
            {
                return;
            }
            if (!isLooping)
            {
                isPlaying = false;
            }
            if (loopPointReached != null)
            {
                loopPointReached(this);
            }
        }
    }
}
