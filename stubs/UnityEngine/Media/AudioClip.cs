// Stand-in for Unity's AudioClip (engine stand-in): a named length in seconds, no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }
}
