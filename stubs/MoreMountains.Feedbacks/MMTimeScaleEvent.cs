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
        public MMTimeScaleMethods TimeScaleMethod;
        public float TimeScale;
        public float Duration;
        public bool Lerp;
        public float LerpSpeed;
        public bool Infinite;

        public static void Trigger(MMTimeScaleMethods timeScaleMethod, float timeScale, float duration, bool lerp, float lerpSpeed, bool infinite)
        {
            MMTimeScaleEvent e = new MMTimeScaleEvent
            {
                TimeScaleMethod = timeScaleMethod,
                TimeScale = timeScale,
                Duration = duration,
                Lerp = lerp,
                LerpSpeed = lerpSpeed,
                Infinite = infinite
            };
            Time.timeScale = timeScaleMethod == MMTimeScaleMethods.Unfreeze ? 1f : timeScale;
            MMEventManager.TriggerEvent(e);
        }
    }
}
