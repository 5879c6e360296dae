// Stand-in engine host (not Unity API): runs the player loop a frame at a time for the example and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static float _fixedClock;
        static int _suspend;

        public static bool InFrame { get; private set; }

        public static void Frames(int n, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < n; i++)
                Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            InFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = deltaTime;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.unscaledTime += deltaTime;
                Time.time += Time.deltaTime;
                SceneManager.Update();
                RunStarts();
                float frameDelta = Time.deltaTime;
                // Time.time keeps the frame's value during FixedUpdate here, while Unity reports
                // Time.fixedTime there.
                Time.deltaTime = Time.fixedDeltaTime;
                // Fixed steps run until the clock catches up, with no cap like Unity's
                // Time.maximumDeltaTime, so one long frame can run many of them.
                while (Time.fixedDeltaTime > 0f && _fixedClock + Time.fixedDeltaTime <= Time.time)
                {
                    _fixedClock += Time.fixedDeltaTime;
                    ForStarted("FixedUpdate");
                }
                Time.deltaTime = frameDelta;
                ForStarted("Update");
                RunInvokes();
                RunCoroutines(false);
                ForStarted("LateUpdate");
                RunCoroutines(true);
                RunDestroys();
            }
            finally
            {
                InFrame = false;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go._destroyed || go._transform._parent != null)
                    continue;
                try
                {
                    DestroyNow(go);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            _destroyQueue.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _sceneBuilders.Clear();
            _fixedClock = 0f;
            _suspend = 0;
            Time.Reset();
            Input.Reset();
            Application.targetFrameRate = -1;
            Resources.Reset();
            SceneManager.Reset();
        }

        public static void AddScene(string name, Action build)
        {
            _sceneBuilders[name] = build;
        }

        internal static void BuildScene(string name)
        {
            if (!_sceneBuilders.TryGetValue(name, out Action build))
                return;
            _suspend++;
            try
            {
                build();
            }
            finally
            {
                _suspend--;
            }
            foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
                Refresh(go);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b._onEnabled && !b._started && !b._destroyed)
                {
                    b._started = true;
                    object r = Send(b, "Start");
                    if (r is System.Collections.IEnumerator e && b is MonoBehaviour mb)
                        mb.StartCoroutine(e);
                }
            }
        }

        static void ForStarted(string message)
        {
            foreach (Behaviour b in Behaviours.ToArray())
                if (b._onEnabled && b._started && !b._destroyed)
                    Send(b, message);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void RunDestroys()
        {
            while (true)
            {
                int i = _destroyQueue.FindIndex(p => p.Value <= Time.time);
                if (i < 0)
                    return;
                Object obj = _destroyQueue[i].Key;
                _destroyQueue.RemoveAt(i);
                if (!obj._destroyed)
                    DestroyNow(obj);
            }
        }
    }
}
