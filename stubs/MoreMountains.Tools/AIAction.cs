// Replacement for MoreMountains.Tools.AIAction: base of the AI brain's actions; initializes on Start, PerformAction each time the brain runs it.
using UnityEngine;

namespace MoreMountains.Tools
{
    public abstract class AIAction : MonoBehaviour
    {
        protected virtual void Start()
        {
            Initialization();
        }

        protected virtual void Initialization()
        {
        }

        public abstract void PerformAction();
    }
}
