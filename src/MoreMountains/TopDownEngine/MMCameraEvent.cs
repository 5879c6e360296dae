// The game's version of TopDownEngine's MMCameraEvent: camera commands with a target Transform and confiner bounds.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public enum MMCameraEventTypes { SetTargetCharacter, SetConfiner, StartFollowing, CameraMove, StartDying, StopDying }

    public struct MMCameraEvent
    {
        public MMCameraEventTypes EventType;
        public Transform TargetTransform;
        public Collider Bounds;

        static MMCameraEvent e;

        public static void Trigger(MMCameraEventTypes eventType, Transform targetTransform = null, Collider bounds = null)
        {
            e.EventType = eventType;
            e.TargetTransform = targetTransform;
            e.Bounds = bounds;
            MMEventManager.TriggerEvent(e);
        }
    }
}
