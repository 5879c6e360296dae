// Stand-in helper (not Unity API): the host or a test sends pointer down/up/click to a GameObject's handlers.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        // Each returns the GameObject (target or its nearest parent) whose handlers got the event, or null.
        public static GameObject Down(GameObject target, Vector2 position = default)
        {
            return Send<IPointerDownHandler>(target, position, (h, e) => h.OnPointerDown(e));
        }

        public static GameObject Up(GameObject target, Vector2 position = default)
        {
            return Send<IPointerUpHandler>(target, position, (h, e) => h.OnPointerUp(e));
        }

        public static GameObject Click(GameObject target, Vector2 position = default)
        {
            return Send<IPointerClickHandler>(target, position, (h, e) => h.OnPointerClick(e));
        }

        private static GameObject Send<T>(GameObject target, Vector2 position, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            if (target == null)
            {
                return null;
            }
            var eventData = new PointerEventData { position = position };
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var component in t.GetComponents<Component>())
                {
                    var behaviour = component as Behaviour;
                    if (component is T handler && (behaviour == null ? component.gameObject.activeInHierarchy : behaviour.isActiveAndEnabled))
                    {
                        handlers.Add(handler);
                    }
                }
                if (handlers.Count > 0)
                {
                    foreach (var handler in handlers)
                    {
                        call(handler, eventData);
                    }
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
