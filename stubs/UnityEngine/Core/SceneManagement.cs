// Stand-in for UnityEngine.SceneManagement (engine stand-in): named scenes the host fills; loading unloads what is not kept and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is declared here, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public string name => SceneManager.Data(_handle)?.Name;

        /// <summary>
        /// This method is internal in the stub, while Unity's Scene.GetRootGameObjects is public.
        /// </summary>
        internal GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineHost.Objects)
                if (!go._destroyed && go._transform._parent == null && go._sceneHandle == _handle)
                    roots.Add(go);
            return roots.ToArray();
        }

    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public string Name;
        }

        class Pending
        {
            public string Name;
            public AsyncOperation Op;
        }

        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<int, SceneData> _scenes = new Dictionary<int, SceneData>();
        static readonly List<Pending> _pending = new List<Pending>();
        static int _nextHandle = 1;

        internal static int ActiveHandle { get; private set; }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        public static void LoadScene(string sceneName)
        {
            _pending.Add(new Pending { Name = sceneName });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            _pending.Add(new Pending { Name = sceneName, Op = op });
            return op;
        }

        internal static SceneData Data(int handle)
        {
            return _scenes.TryGetValue(handle, out SceneData d) ? d : null;
        }

        internal static void Update()
        {
            foreach (Pending p in _pending.ToArray())
            {
                if (p.Op != null && p.Op.progress < 0.9f)
                {
                    // Each host update adds a fixed 0.45, so progress goes from 0 to 0.45 and then
                    // to 0.9 over two updates, whereas Unity's progress follows the actual loading
                    // before it stops at 0.9.
                    p.Op.progress = Math.Min(0.9f, p.Op.progress + 0.45f);
                    continue;
                }
                if (p.Op != null && !p.Op.allowSceneActivation)
                    continue;
                _pending.Remove(p);
                Load(p.Name);
                p.Op?.SetDone();
            }
        }

        static void Load(string sceneName)
        {
            foreach (GameObject go in EngineHost.Objects.ToArray())
                if (!go._destroyed && go._transform._parent == null && go._sceneHandle > 0)
                    EngineHost.DestroyNow(go);
            foreach (int h in new List<int>(_scenes.Keys))
                if (h > 0)
                    _scenes.Remove(h);
            int handle = _nextHandle++;
            _scenes[handle] = new SceneData { Name = sceneName };
            ActiveHandle = handle;
            EngineHost.BuildScene(sceneName);
            sceneLoaded?.Invoke(new Scene(handle), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _pending.Clear();
            sceneLoaded = null;
            _scenes[DontDestroyHandle] = new SceneData { Name = "DontDestroyOnLoad" };
            int handle = _nextHandle++;
            _scenes[handle] = new SceneData { Name = "" };
            ActiveHandle = handle;
        }
    }
}
