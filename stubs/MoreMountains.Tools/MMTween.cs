// Replacement for MoreMountains.Tools.MMTween: the curve names that fade events carry.
namespace MoreMountains.Tools
{
    public class MMTween
    {
        public enum MMTweenCurve
        {
            LinearTween,
            EaseInCubic
        }
    }
}
