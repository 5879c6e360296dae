// Replacement for TopDownEngine's WeaponAim: keeps the weapon's current aim angle in degrees.
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class WeaponAim : MonoBehaviour
    {
        public float CurrentAngle { get; protected set; }
        public float CurrentAngleAbsolute { get; protected set; }

        public virtual void SetCurrentAim(Vector3 newAim)
        {
            if (newAim == Vector3.zero)
            {
                return;
            }
            CurrentAngleAbsolute = Mathf.Atan2(newAim.y, newAim.x) * Mathf.Rad2Deg;
            CurrentAngle = CurrentAngleAbsolute;
            if (CurrentAngle > 90f)
            {
                CurrentAngle = 180f - CurrentAngle;
            }
            else if (CurrentAngle < -90f)
            {
                CurrentAngle = -180f - CurrentAngle;
            }
        }
    }
}
