// Replacement for MoreMountains.Tools.MMStateMachine: holds the current state of an enum.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMStateMachine<T> where T : struct
    {
        public T CurrentState { get; protected set; }

        /// <summary>
        /// Both arguments are ignored; the library's machine can send state-change events.
        /// </summary>
        public MMStateMachine(GameObject target, bool triggerEvents)
        {
        }

        public virtual void ChangeState(T newState)
        {
            if (EqualityComparer<T>.Default.Equals(newState, CurrentState))
            {
                return;
            }
            CurrentState = newState;
        }
    }
}
