// Replacement for MoreMountains.Tools.MMMultipleObjectPooler: several prefab pools, served in turn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    [Serializable]
    public class MMMultipleObjectPoolerObject
    {
        public GameObject GameObjectToPool;
        public int PoolSize = 10;
        public bool PoolCanExpand = true;
        public bool Enabled = true;
    }

    public class MMMultipleObjectPooler : MMObjectPooler
    {
        public List<MMMultipleObjectPoolerObject> Pool = new List<MMMultipleObjectPoolerObject>();

        protected List<List<GameObject>> _pooledGameObjects;
        protected int _currentIndex;

        public override void FillObjectPool()
        {
            if (_pooledGameObjects == null)
            {
                _pooledGameObjects = new List<List<GameObject>>();
            }
            for (int i = 0; i < Pool.Count; i++)
            {
                if (_pooledGameObjects.Count <= i)
                {
                    _pooledGameObjects.Add(new List<GameObject>());
                }
                if (Pool[i].GameObjectToPool == null)
                {
                    continue;
                }
                while (_pooledGameObjects[i].Count < Pool[i].PoolSize)
                {
                    _pooledGameObjects[i].Add(AddOneObjectToThePool(Pool[i].GameObjectToPool));
                }
            }
        }

        // Tries the enabled pools in turn, starting after the one that served last.
        public override GameObject GetPooledGameObject()
        {
            if (_pooledGameObjects == null || _pooledGameObjects.Count < Pool.Count)
            {
                FillObjectPool();
            }
            // Always takes the pools in turn (with three pools and _currentIndex at 1 it tries 1,
            // 2, then 0), while the library's pooler picks by its PoolingMethod setting, such as
            // original order or random.
            for (int tries = 0; tries < Pool.Count; tries++)
            {
                int index = (_currentIndex + tries) % Pool.Count;
                GameObject found = GetFromPool(index);
                if (found != null)
                {
                    _currentIndex = (index + 1) % Pool.Count;
                    return found;
                }
            }
            return null;
        }

        protected virtual GameObject GetFromPool(int index)
        {
            MMMultipleObjectPoolerObject entry = Pool[index];
            if (!entry.Enabled || entry.GameObjectToPool == null)
            {
                return null;
            }
            List<GameObject> list = _pooledGameObjects[index];
            list.RemoveAll(o => o == null);
            foreach (GameObject pooled in list)
            {
                if (!pooled.activeSelf)
                {
                    return pooled;
                }
            }
            if (entry.PoolCanExpand)
            {
                GameObject newGameObject = AddOneObjectToThePool(entry.GameObjectToPool);
                list.Add(newGameObject);
                return newGameObject;
            }
            return null;
        }
    }
}
