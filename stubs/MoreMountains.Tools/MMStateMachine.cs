// Replacement for MoreMountains.Tools.MMStateMachine: holds the current and previous state of an enum.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMStateMachine<T> where T : struct
    {
        public GameObject Target;
        public bool TriggerEvents;
        public T CurrentState { get; protected set; }
        public T PreviousState { get; protected set; }

        public MMStateMachine(GameObject target, bool triggerEvents)
        {
            Target = target;
            TriggerEvents = triggerEvents;
        }

        public virtual void ChangeState(T newState)
        {
            if (EqualityComparer<T>.Default.Equals(newState, CurrentState))
            {
                return;
            }
            PreviousState = CurrentState;
            CurrentState = newState;
        }
    }
}
