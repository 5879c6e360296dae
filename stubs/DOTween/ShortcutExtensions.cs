// Replacement for DOTween's shortcut extensions: transform moves and Text fades that run over frames on the DOTween runner.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Play(Tweener tween)
        {
            DOTween.Add(tween);
            tween.PlayForward();
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 startValue = target.position;
            return Play(new Tweener(target, duration, t => target.position = Vector3.LerpUnclamped(startValue, endValue, t)));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 startValue = target.localPosition;
            return Play(new Tweener(target, duration, t => target.localPosition = Vector3.LerpUnclamped(startValue, endValue, t)));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float startValue = target.localPosition.y;
            return Play(new Tweener(target, duration, t =>
            {
                Vector3 position = target.localPosition;
                position.y = Mathf.LerpUnclamped(startValue, endValue, t);
                target.localPosition = position;
            }));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            float startValue = target.color.a;
            return Play(new Tweener(target, duration, t =>
            {
                Color color = target.color;
                color.a = Mathf.LerpUnclamped(startValue, endValue, t);
                target.color = color;
            }));
        }

        /// <summary>
        /// This stub takes no complete flag, while DOTween's DOKill has an optional complete
        /// argument that, when true, sends tweens to their end before killing them.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
