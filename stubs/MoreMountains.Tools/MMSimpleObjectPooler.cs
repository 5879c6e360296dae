// Replacement for MoreMountains.Tools.MMSimpleObjectPooler: a pool of copies of one prefab, grown on demand if allowed.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMSimpleObjectPooler : MMObjectPooler
    {
        public GameObject GameObjectToPool;
        public int PoolSize = 20;
        public bool PoolCanExpand = true;

        protected List<GameObject> _pooledGameObjects;

        public override void FillObjectPool()
        {
            if (GameObjectToPool == null)
            {
                return;
            }
            if (_pooledGameObjects == null)
            {
                _pooledGameObjects = new List<GameObject>();
            }
            while (_pooledGameObjects.Count < PoolSize)
            {
                _pooledGameObjects.Add(AddOneObjectToThePool(GameObjectToPool));
            }
        }

        // Returns an inactive instance (the caller activates it), or null when all are in use and the pool cannot grow.
        public override GameObject GetPooledGameObject()
        {
            if (_pooledGameObjects == null)
            {
                FillObjectPool();
                if (_pooledGameObjects == null)
                {
                    return null;
                }
            }
            _pooledGameObjects.RemoveAll(o => o == null);
            foreach (GameObject pooled in _pooledGameObjects)
            {
                if (!pooled.activeSelf)
                {
                    return pooled;
                }
            }
            if (PoolCanExpand)
            {
                GameObject newGameObject = AddOneObjectToThePool(GameObjectToPool);
                _pooledGameObjects.Add(newGameObject);
                return newGameObject;
            }
            return null;
        }
    }
}
