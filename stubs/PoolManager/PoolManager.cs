// Replacement for PathologicalGames PoolManager: the pools by name, each SpawnPool registering itself under its poolName.
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get { return _pools[key]; }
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
