// Replacement for DOTween's static DOTween class: keeps the live tweens, steps them from one hidden runner object (made on first use, kept across scenes).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenRunner _runner;

        internal static void Add(Tween tween)
        {
            _tweens.Add(tween);
        }

        internal static void EnsureRunner()
        {
            if (_runner == null)
            {
                GameObject runnerObject = new GameObject("[DOTween]");
                _runner = runnerObject.AddComponent<DOTweenRunner>();
                Object.DontDestroyOnLoad(runnerObject);
            }
        }

        internal static void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.IsAlive())
                {
                    tween.Step(tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
            _tweens.RemoveAll(t => !t.IsAlive());
        }

        private static List<Tween> WithId(object id)
        {
            _tweens.ForEach(t => t.Sync());
            return _tweens.FindAll(t => t.IsAlive() && t.id != null && t.id.Equals(id));
        }

        public static int Restart(object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            List<Tween> found = WithId(id);
            foreach (Tween tween in found)
            {
                tween.Restart(includeDelay, changeDelayTo);
            }
            return found.Count;
        }

        public static int PlayBackwards(object id)
        {
            int count = 0;
            foreach (Tween tween in WithId(id))
            {
                if (tween.PlayBackwards())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// This stub matches tweens only by target reference and takes no complete flag, while
        /// DOTween's public Kill(targetOrId, complete) also kills tweens whose id equals the
        /// argument.
        /// </summary>
        internal static int Kill(object target)
        {
            List<Tween> found = _tweens.FindAll(t => t.IsAlive() && ReferenceEquals(t.target, target));
            foreach (Tween tween in found)
            {
                tween.Kill();
            }
            return found.Count;
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }
}
