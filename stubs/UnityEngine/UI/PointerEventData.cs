// Stand-in for Unity's PointerEventData (engine stand-in): where the pointer is and whether it drags.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public bool dragging { get; set; }
    }
}
