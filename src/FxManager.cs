// Spawns effect prefabs (Resources/Fx/<name>) under fxRoot and starts them on their target.
using System.Collections.Generic;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class FxManager
{
    private Transform _fxRoot;
    private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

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

    public FxBase SpawnFx(string name, Vector3 position)
    {
        return Spawn(name, position);
    }

    public FxBase SpawnFx(string name, Transform target)
    {
        return Spawn(name, target);
    }

    public FxBase SpawnFx(string name, Character character)
    {
        return Spawn(name, character);
    }

    public FxBase SpawnFx(string name, GameObject target)
    {
        return Spawn(name, target);
    }

    private FxBase Spawn(string name, object target)
    {
        if (!_prefabs.TryGetValue(name, out GameObject prefab))
        {
            prefab = Resources.Load<GameObject>("Fx/" + name);
            _prefabs.Add(name, prefab);
        }
        GameObject fxObject = Object.Instantiate(prefab, fxRoot);
        fxObject.name = name;
        FxBase fx = fxObject.GetComponent<FxBase>();
        fx.OnSpawn(target);
        return fx;
    }
}
