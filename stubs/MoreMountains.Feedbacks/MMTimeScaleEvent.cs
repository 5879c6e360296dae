// Replacement for MoreMountains.Feedbacks.MMTimeScaleEvent: sent through MMEventManager and applied to Time.timeScale at once (the stand-in's time manager).
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public enum MMTimeScaleMethods
    {
        For,
        Unfreeze
    }

    public struct MMTimeScaleEvent
    {
        public static void Trigger(MMTimeScaleMethods timeScaleMethod, float timeScale, float duration, bool lerp, float lerpSpeed, bool infinite)
        {
            Time.timeScale = timeScaleMethod == MMTimeScaleMethods.Unfreeze ? 1f : timeScale;
            MMEventManager.TriggerEvent(new MMTimeScaleEvent());
        }
    }
}
