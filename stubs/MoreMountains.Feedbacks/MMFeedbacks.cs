// Replacement for MoreMountains.Feedbacks.MMFeedbacks: nothing is shown; it counts its plays so callers can be checked.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        public bool Initialized { get; protected set; }
        public int PlayCount { get; protected set; }

        public virtual void Initialization()
        {
            Initialized = true;
        }

        public virtual void PlayFeedbacks()
        {
            PlayCount++;
        }
    }
}
