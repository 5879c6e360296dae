// The game's version of TopDownEngine's CinemachineCameraController: follows the target Transform inside the confiner bounds, moves to the colony's portal for the guide and holds the bloom switch.
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    /// <summary>
    /// Get returns the last instance to wake. MMCameraEvents set the target, bounds and follow
    /// mode. LateUpdate moves the camera after other scripts' Update has moved the target.
    /// </summary>
    public class CinemachineCameraController : MonoBehaviour, MMEventListener<MMCameraEvent>
    {
        // 泛光效果所在的组件（可为空）
        public Behaviour BloomEffect;

        public Transform TargetTransform { get; protected set; }
        public Collider Confiner { get; protected set; }
        public bool FollowsTarget { get; protected set; }
        /// <summary>
        /// Starts true, while BloomEffect keeps its own enabled state until SetBloom is called.
        /// </summary>
        public bool BloomOn { get; protected set; } = true;
        public bool Dying { get; protected set; }

        protected static CinemachineCameraController _instance;

        public static CinemachineCameraController Get()
        {
            return _instance;
        }

        protected virtual void Awake()
        {
            _instance = this;
        }

        protected virtual void OnDestroy()
        {
            // Only the current instance clears the static, so destroying an older one leaves a
            // newer one reachable.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public virtual void SetBloom(bool status)
        {
            BloomOn = status;
            if (BloomEffect != null)
            {
                BloomEffect.enabled = status;
            }
        }

        public virtual void OnMMEvent(MMCameraEvent cameraEvent)
        {
            switch (cameraEvent.EventType)
            {
                case MMCameraEventTypes.SetTargetCharacter:
                    // Storing the target does not start following; that waits for StartFollowing.
                    TargetTransform = cameraEvent.TargetTransform;
                    break;
                case MMCameraEventTypes.SetConfiner:
                    Confiner = cameraEvent.Bounds;
                    break;
                case MMCameraEventTypes.StartFollowing:
                    FollowsTarget = true;
                    break;
                case MMCameraEventTypes.CameraMove:
                    // Following is turned off so LateUpdate does not fight the tween, and it stays
                    // off until the next StartFollowing event.
                    FollowsTarget = false;
                    // 引导：镜头移到引导箭头所指的传送门（保持自身 z），到达后通知引导界面
                    Vector3 portal = ColonyManager.Instance.Portal.position;
                    // The one-second tween keeps the camera's z, and the guide is told when the
                    // tween completes, not when it starts.
                    transform.DOMove(new Vector3(portal.x, portal.y, transform.position.z), 1f).onComplete = () => Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideTriggerEnter);
                    break;
                case MMCameraEventTypes.StartDying:
                    // Only stored here, for other scripts to read.
                    Dying = true;
                    break;
                case MMCameraEventTypes.StopDying:
                    Dying = false;
                    break;
            }
        }

        /// <summary>
        /// 跟随目标（保持自身 z），位置限制在边界内
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (!FollowsTarget || TargetTransform == null)
            {
                return;
            }
            Vector3 position = new Vector3(TargetTransform.position.x, TargetTransform.position.y, transform.position.z);
            if (Confiner != null)
            {
                Bounds bounds = Confiner.bounds;
                // Clamps the camera centre, not its edges: with x bounds from 0 to 20, a target at
                // 25 puts the camera at 20.
                position.x = Mathf.Clamp(position.x, bounds.min.x, bounds.max.x);
                position.y = Mathf.Clamp(position.y, bounds.min.y, bounds.max.y);
            }
            transform.position = position;
        }

        protected virtual void OnEnable()
        {
            // Events are received only while enabled; OnDisable unsubscribes.
            this.MMEventStartListening<MMCameraEvent>();
        }

        protected virtual void OnDisable()
        {
            this.MMEventStopListening<MMCameraEvent>();
        }
    }
}
