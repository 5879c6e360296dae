// Replacement for MoreMountains.Tools.MMFadeInEvent: asks faders to fade in, sent through MMEventManager.
namespace MoreMountains.Tools
{
    public struct MMFadeInEvent
    {
        public float Duration;
        public MMTween.MMTweenCurve Curve;
        public int ID;

        public MMFadeInEvent(float duration, MMTween.MMTweenCurve curve, int id)
        {
            Duration = duration;
            Curve = curve;
            ID = id;
        }

        public static void Trigger(float duration, MMTween.MMTweenCurve curve, int id = 0)
        {
            MMEventManager.TriggerEvent(new MMFadeInEvent(duration, curve, id));
        }
    }
}
