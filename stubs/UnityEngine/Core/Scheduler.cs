// Stand-in engine host (not Unity API): coroutines (null, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, nested) and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public int Frame;
        }

        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { _owner = owner };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (c._owner == (object)owner && match(c))
                    StopCoroutine(c);
        }

        static void Step(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                if (!top.MoveNext())
                {
                    if (c._done)
                        return;
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        StopCoroutine(c);
                        return;
                    }
                    continue;
                }
                if (c._done)
                    return;
                object y = top.Current;
                c._wait = y;
                c._waitFrame = InFrame ? Time.frameCount : Time.frameCount - 1;
                if (y is WaitForSeconds ws)
                    c._waitUntil = Time.time + ws._seconds;
                if (y is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c._wait;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount <= c._waitFrame)
                return false;
            switch (w)
            {
                case WaitForSeconds _:
                    return Time.time >= c._waitUntil;
                case Coroutine other:
                    return other._done;
                case AsyncOperation op:
                    return op.isDone;
                // Any other yielded object, null included, resumes on the next frame. Unity
                // instead resumes WaitForFixedUpdate after the next physics step.
                default:
                    return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (!c._done && Ready(c, endOfFrame))
                    Step(c);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + delay, Frame = InFrame ? Time.frameCount : Time.frameCount - 1 });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            _invokes.RemoveAll(e => e.Target == (object)target);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.ToArray())
            {
                if (!_invokes.Contains(e) || e.Frame >= Time.frameCount || e.Time > Time.time)
                    continue;
                _invokes.Remove(e);
                Send(e.Target, e.Method);
            }
        }
    }
}
