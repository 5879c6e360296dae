// Replacement for MoreMountains.Tools.AIBrain: while active, performs the actions of its current state (the first state) every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    [Serializable]
    public class AIState
    {
        public string StateName;
        public List<AIAction> Actions = new List<AIAction>();
    }

    public class AIBrain : MonoBehaviour
    {
        public List<AIState> States = new List<AIState>();
        public bool BrainActive = true;

        public AIState CurrentState { get; protected set; }

        protected virtual void Start()
        {
            if (States.Count > 0)
            {
                CurrentState = States[0];
            }
        }

        protected virtual void Update()
        {
            if (!BrainActive || CurrentState == null)
            {
                return;
            }
            // No transitions are checked here, so the brain never leaves its first state, unlike
            // the library's.
            foreach (AIAction action in CurrentState.Actions)
            {
                action.PerformAction();
            }
        }
    }
}
