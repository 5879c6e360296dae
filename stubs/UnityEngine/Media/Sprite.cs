// Stand-in for Unity's Sprite (engine stand-in): a named blank placeholder with no pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect;
    }
}
