// Replacement for MoreMountains.Tools event system: typed listeners, delivered synchronously to every listener of the event type.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
    public interface MMEventListenerBase
    {
    }

    public interface MMEventListener<T> : MMEventListenerBase
    {
        void OnMMEvent(T eventType);
    }

    public static class MMEventManager
    {
        private static readonly Dictionary<Type, List<MMEventListenerBase>> _subscribersList = new Dictionary<Type, List<MMEventListenerBase>>();

        public static void AddListener<MMEvent>(MMEventListener<MMEvent> listener)
        {
            Type eventType = typeof(MMEvent);
            if (!_subscribersList.TryGetValue(eventType, out List<MMEventListenerBase> list))
            {
                list = new List<MMEventListenerBase>();
                _subscribersList[eventType] = list;
            }
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public static void RemoveListener<MMEvent>(MMEventListener<MMEvent> listener)
        {
            if (_subscribersList.TryGetValue(typeof(MMEvent), out List<MMEventListenerBase> list))
            {
                list.Remove(listener);
            }
        }

        // Delivers to a snapshot of the listeners; one removed during delivery is skipped.
        public static void TriggerEvent<MMEvent>(MMEvent newEvent)
        {
            if (!_subscribersList.TryGetValue(typeof(MMEvent), out List<MMEventListenerBase> list) || list.Count == 0)
            {
                return;
            }
            MMEventListenerBase[] snapshot = list.ToArray();
            // Listeners are called in the order they were added, while the library's manager walks
            // its list from the last listener to the first.
            foreach (MMEventListenerBase listener in snapshot)
            {
                if (list.Contains(listener))
                {
                    ((MMEventListener<MMEvent>)listener).OnMMEvent(newEvent);
                }
            }
        }
    }

    public static class EventRegister
    {
        public static void MMEventStartListening<EventType>(this MMEventListener<EventType> caller)
        {
            MMEventManager.AddListener<EventType>(caller);
        }

        public static void MMEventStopListening<EventType>(this MMEventListener<EventType> caller)
        {
            MMEventManager.RemoveListener<EventType>(caller);
        }
    }
}
