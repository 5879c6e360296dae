// Stand-in helper (not Unity API): the host or a test sends pointer down/up/click to a GameObject's handlers, or finds what the raycasters hit at a screen point.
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

        // Down, up and click on the same target, as a quick tap.
        public static void Tap(GameObject target, Vector2 position = default)
        {
            Down(target, position);
            Up(target, position);
            Click(target, position);
        }

        // The top hit of all enabled raycasters at a screen point, ranked like the EventSystem does.
        public static GameObject Hit(Vector2 screenPosition)
        {
            var eventData = new PointerEventData { position = screenPosition };
            var results = new List<RaycastResult>();
            foreach (var raycaster in EnabledRaycasters())
            {
                raycaster.Raycast(eventData, results);
            }
            if (results.Count == 0)
            {
                return null;
            }
            results.Sort(Compare);
            return results[0].gameObject;
        }

        private static List<BaseRaycaster> EnabledRaycasters()
        {
            var list = new List<BaseRaycaster>();
            foreach (var raycaster in BaseRaycaster.s_Raycasters)
            {
                if (raycaster != null && raycaster.isActiveAndEnabled)
                {
                    list.Add(raycaster);
                }
            }
            return list;
        }

        private static int Compare(RaycastResult a, RaycastResult b)
        {
            if (a.module != b.module && a.module != null && b.module != null)
            {
                if (a.module.sortOrderPriority != b.module.sortOrderPriority)
                {
                    return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                }
            }
            if (a.sortingLayer != b.sortingLayer)
            {
                return b.sortingLayer.CompareTo(a.sortingLayer);
            }
            if (a.sortingOrder != b.sortingOrder)
            {
                return b.sortingOrder.CompareTo(a.sortingOrder);
            }
            if (a.depth != b.depth && a.module == b.module)
            {
                return b.depth.CompareTo(a.depth);
            }
            if (a.distance != b.distance)
            {
                return a.distance.CompareTo(b.distance);
            }
            return a.index.CompareTo(b.index);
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
