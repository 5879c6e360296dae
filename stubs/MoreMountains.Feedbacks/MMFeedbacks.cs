// Replacement for MoreMountains.Feedbacks.MMFeedbacks: nothing is shown; initializing and playing do nothing.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        public virtual void Initialization()
        {
        }

        public virtual void PlayFeedbacks()
        {
        }
    }
}
