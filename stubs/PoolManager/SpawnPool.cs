// Replacement for PathologicalGames SpawnPool: per-prefab lists of spawned and despawned instances; despawned ones are reused before new copies are made.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>
        /// Instances are kept per prefab with no preloading, instance limits or culling, unlike
        /// PoolManager, whose per-prefab pools offer all three.
        /// </summary>
        private readonly Dictionary<Transform, List<Transform>> _spawned = new Dictionary<Transform, List<Transform>>();
        private readonly Dictionary<Transform, List<Transform>> _despawned = new Dictionary<Transform, List<Transform>>();
        private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();
        private int _totalCount;

        protected virtual void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = name;
            }
            PoolManager.Pools.Add(this);
        }

        protected virtual void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab, prefab.transform.position, prefab.transform.rotation, transform);
        }

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            return Spawn(prefab, parent.position, parent.rotation, parent);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, transform);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            Transform prefabTransform = prefab.transform;
            if (!_spawned.ContainsKey(prefabTransform))
            {
                _spawned[prefabTransform] = new List<Transform>();
                _despawned[prefabTransform] = new List<Transform>();
            }
            List<Transform> despawned = _despawned[prefabTransform];
            despawned.RemoveAll(t => t == null);
            Transform instance;
            if (despawned.Count > 0)
            {
                instance = despawned[0];
                despawned.RemoveAt(0);
            }
            else
            {
                instance = Instantiate(prefab).transform;
                _totalCount++;
                instance.name = prefab.name + _totalCount.ToString("000");
                _prefabOf[instance] = prefabTransform;
            }
            _spawned[prefabTransform].Add(instance);
            instance.SetParent(parent, true);
            instance.position = pos;
            instance.rotation = rot;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && _prefabOf.TryGetValue(instance, out Transform prefab) && _spawned[prefab].Contains(instance);
        }

        // Deactivates the instance and keeps it under the pool for the next Spawn of its prefab.
        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance))
            {
                Debug.LogWarning(poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
                return;
            }
            Transform prefab = _prefabOf[instance];
            _spawned[prefab].Remove(instance);
            _despawned[prefab].Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }
    }
}
