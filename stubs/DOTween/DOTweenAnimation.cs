// Replacement for DOTween Pro's DOTweenAnimation: a component tween found by id; plays on Start if autoPlay, calls onComplete/onRewind when enabled by hasOnComplete/hasOnRewind.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public float duration = 1f;
        public float delay;
        public bool autoPlay = true;
        public bool isIndependentUpdate;
        public bool hasOnComplete;
        public bool hasOnRewind;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        protected Tween _tween;

        protected virtual void Awake()
        {
            _tween = new AnimationTween(this);
            DOTween.Add(_tween);
        }

        protected virtual void Start()
        {
            if (autoPlay)
            {
                _tween.PlayForward();
            }
        }

        protected virtual void OnDestroy()
        {
            _tween?.Kill();
        }

        public virtual void DORestart()
        {
            _tween?.Restart(true, -1f);
        }

        // The timeline of a DOTweenAnimation: it follows the component's current settings and moves nothing itself.
        private class AnimationTween : Tween
        {
            private readonly DOTweenAnimation _animation;

            public AnimationTween(DOTweenAnimation animation)
            {
                _animation = animation;
                target = animation;
                autoKill = false;
                onComplete = () => { if (_animation.hasOnComplete && _animation.onComplete != null) _animation.onComplete.Invoke(); };
                onRewind = () => { if (_animation.hasOnRewind && _animation.onRewind != null) _animation.onRewind.Invoke(); };
                Sync();
            }

            internal override void Sync()
            {
                if (_animation == null)
                {
                    return;
                }
                id = string.IsNullOrEmpty(_animation.id) ? null : _animation.id;
                duration = _animation.duration;
                delay = _animation.delay;
                isIndependentUpdate = _animation.isIndependentUpdate;
            }

            /// <summary>
            /// Empty in this stub, so only the timing and the callbacks run; DOTween Pro's
            /// DOTweenAnimation tweens the chosen property of its target.
            /// </summary>
            protected override void ApplyEased(float t)
            {
            }
        }
    }
}
