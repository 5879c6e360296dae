// Spawns effect prefabs (Resources/Fx/<name>) under fxRoot from a pool per name, starts them with the given params, and takes them back when their life ends.
using System.Collections.Generic;
using UnityEngine;

public class FxManager
{
    private Transform _fxRoot;
    private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, Stack<FxBase>> _pool = new Dictionary<string, Stack<FxBase>>();

    // Made again in each scene once the previous one is unloaded.
    public Transform fxRoot
    {
        get
        {
            if (_fxRoot == null)
            {
                _fxRoot = new GameObject("FxRoot").transform;
            }
            return _fxRoot;
        }
    }

    // param[0] is where it goes (a Vector3, a Transform or a Character); the rest is the effect's own.
    public FxBase SpawnFx(string name, params object[] param)
    {
        FxBase fx = null;
        if (_pool.TryGetValue(name, out Stack<FxBase> pooled))
        {
            // Pooled effects die with the scene's fxRoot.
            while (fx == null && pooled.Count > 0)
            {
                fx = pooled.Pop();
            }
        }
        if (fx != null)
        {
            fx.gameObject.SetActive(true);
        }
        else
        {
            if (!_prefabs.TryGetValue(name, out GameObject prefab))
            {
                prefab = Resources.Load<GameObject>("Fx/" + name);
                _prefabs.Add(name, prefab);
            }
            GameObject fxObject = Object.Instantiate(prefab, fxRoot);
            fxObject.name = name;
            fx = fxObject.GetComponent<FxBase>();
        }
        fx.OnSpawn(param);
        return fx;
    }

    public void DespawnFx(FxBase fx)
    {
        fx.onDelay = null;
        fx.gameObject.SetActive(false);
        fx.transform.SetParent(fxRoot, false);
        if (!_pool.TryGetValue(fx.name, out Stack<FxBase> pooled))
        {
            pooled = new Stack<FxBase>();
            _pool.Add(fx.name, pooled);
        }
        pooled.Push(fx);
    }
}
