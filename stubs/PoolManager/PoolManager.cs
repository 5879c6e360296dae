// Replacement for PathologicalGames PoolManager: the pools by name; a pool asked for by a name nobody registered is created on the spot.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        // A missing (or destroyed) pool gets a new GameObject of that name holding a SpawnPool.
        public SpawnPool this[string key]
        {
            get
            {
                if (!_pools.TryGetValue(key, out SpawnPool pool) || pool == null)
                {
                    pool = new GameObject(key).AddComponent<SpawnPool>();
                    pool.poolName = key;
                    _pools[key] = pool;
                }
                return pool;
            }
        }

        internal void Add(SpawnPool pool)
        {
            _pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            if (_pools.TryGetValue(pool.poolName, out SpawnPool registered) && ReferenceEquals(registered, pool))
            {
                _pools.Remove(pool.poolName);
            }
        }
    }
}
