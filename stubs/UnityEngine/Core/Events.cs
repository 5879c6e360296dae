// Stand-in for UnityEngine.Events (engine stand-in): UnityAction delegates and a UnityEvent that holds runtime listeners and invokes them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            if (call != null)
                _listeners.Add(call);
        }

        /// <summary>
        /// Only runtime listeners run here; Unity's UnityEvent also calls the persistent listeners
        /// set in the inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}
