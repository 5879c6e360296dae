// Replacement for MoreMountains.Tools.MMFadeInEvent: asks faders to fade in, sent through MMEventManager.
namespace MoreMountains.Tools
{
    public struct MMFadeInEvent
    {
        public static void Trigger(float duration, MMTween.MMTweenCurve curve, int id = 0)
        {
            MMEventManager.TriggerEvent(new MMFadeInEvent());
        }
    }
}
