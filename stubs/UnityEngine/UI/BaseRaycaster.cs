// Stand-in for Unity's BaseRaycaster (engine stand-in): the abstract raycaster that GraphicRaycaster and the game's raycaster override.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }
    }
}
