// Replacement for DOTween's Tween/Tweener: a timeline of `duration` seconds (after `delay`) that plays forward or backward and calls back at the ends.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public object id;
        public object target;
        public float duration;
        public float delay;
        public bool isBackwards;
        public bool isIndependentUpdate;
        public bool autoKill = true;
        public TweenCallback onComplete;
        public TweenCallback onRewind;

        internal bool active = true;
        internal bool isPlaying;
        internal float position;
        internal float delayElapsed;

        protected abstract void ApplyEased(float t);

        // Lets a tween refresh its settings from its owner before it is looked up or stepped.
        internal virtual void Sync()
        {
        }

        // The value follows DOTween's default ease (OutQuad).
        protected void Apply()
        {
            float t = duration > 0f ? position / duration : (isBackwards ? 0f : 1f);
            // Always the OutQuad curve (a t of 0.5 gives 0.75), while DOTween lets each tween
            // choose its own ease with SetEase.
            ApplyEased(1f - (1f - t) * (1f - t));
        }

        internal bool IsAlive()
        {
            return active && !(target is UnityEngine.Object o && o == null);
        }

        internal void Step(float dt)
        {
            Sync();
            if (!isPlaying)
            {
                return;
            }
            if (!isBackwards && delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
            }
            position = Math.Clamp(position + (isBackwards ? -dt : dt), 0f, duration);
            Apply();
            if (!isBackwards && position >= duration)
            {
                isPlaying = false;
                onComplete?.Invoke();
                if (autoKill)
                {
                    Kill();
                }
            }
            else if (isBackwards && position <= 0f)
            {
                isPlaying = false;
                onRewind?.Invoke();
            }
        }

        internal void PlayForward()
        {
            isBackwards = false;
            isPlaying = true;
            DOTween.EnsureRunner();
        }

        internal bool PlayBackwards()
        {
            if (position <= 0f)
            {
                return false;
            }
            isBackwards = true;
            isPlaying = true;
            DOTween.EnsureRunner();
            return true;
        }

        // Goes back to the start (a tween that had moved calls onRewind), then plays forward.
        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            bool hadMoved = position > 0f;
            if (changeDelayTo >= 0f)
            {
                delay = changeDelayTo;
            }
            position = 0f;
            delayElapsed = includeDelay ? 0f : delay;
            isBackwards = false;
            Apply();
            isPlaying = true;
            DOTween.EnsureRunner();
            if (hadMoved)
            {
                onRewind?.Invoke();
            }
        }

        /// <summary>
        /// Only marks the tween dead and stopped, while DOTween's Kill also takes an optional
        /// complete flag that first sends the tween to its end.
        /// </summary>
        public void Kill()
        {
            active = false;
            isPlaying = false;
        }
    }

    public class Tweener : Tween
    {
        private readonly Action<float> _setter;

        internal Tweener(object target, float duration, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            _setter = setter;
        }

        protected override void ApplyEased(float t)
        {
            _setter?.Invoke(t);
        }
    }
}
