// The studio framework's pool of loaded instances, keyed by name and parked inactive under a kept root per entity type.
using System.Collections.Generic;
using UnityEngine;

namespace Nova.Manager
{
    public class LoaderPoolManager
    {
        /// <summary>
        /// The entry keeps the loader id with the instance, so Pop can hand the id back and Clear
        /// can release it.
        /// </summary>
        private class PooledEntry
        {
            public Transform transform;
            public int loaderId;
        }

        /// <summary>
        /// The key is the path string given to Push and Pop. Each list works as a stack: the entry
        /// pushed last is popped first.
        /// </summary>
        private readonly Dictionary<string, List<PooledEntry>> _pool = new Dictionary<string, List<PooledEntry>>();
        /// <summary>
        /// One kept root per EntityType. GetPoolTypeParent makes a root again if the old one was
        /// destroyed.
        /// </summary>
        private readonly Dictionary<EntityType, GameObject> _typeParents = new Dictionary<EntityType, GameObject>();

        /// <summary>
        /// When nothing usable is parked under the path, this returns null and leaves loaderId as
        /// the caller passed it.
        /// </summary>
        public Transform Pop(string path, ref int loaderId)
        {
            if (!_pool.TryGetValue(path, out List<PooledEntry> entries))
            {
                return null;
            }
            while (entries.Count > 0)
            {
                PooledEntry entry = entries[entries.Count - 1];
                entries.RemoveAt(entries.Count - 1);
                // Entries whose object was destroyed elsewhere are dropped while searching. For
                // example, with [A, destroyed B], B is removed and A is returned.
                if (entry.transform != null)
                {
                    loaderId = entry.loaderId;
                    return entry.transform;
                }
            }
            return null;
        }

        public void Push(string path, Transform transform, int loaderId, EntityType entityType)
        {
            // The instance is hidden first, then moved under the type root with its local
            // position, rotation and scale kept.
            transform.gameObject.SetActive(false);
            transform.SetParent(GetPoolTypeParent(entityType).transform, false);
            // There is no duplicate check: pushing the same transform twice adds two entries.
            if (!_pool.TryGetValue(path, out List<PooledEntry> entries))
            {
                entries = new List<PooledEntry>();
                _pool.Add(path, entries);
            }
            entries.Add(new PooledEntry { transform = transform, loaderId = loaderId });
        }

        public GameObject GetPoolTypeParent(EntityType entityType)
        {
            // The null test catches a root that was destroyed despite DontDestroyOnLoad, so a new
            // root replaces it.
            if (!_typeParents.TryGetValue(entityType, out GameObject parent) || parent == null)
            {
                parent = new GameObject("Pool_" + entityType);
                Object.DontDestroyOnLoad(parent);
                _typeParents[entityType] = parent;
            }
            return parent;
        }

        // Parked instances are destroyed and their loaders released.
        public void Clear()
        {
            foreach (List<PooledEntry> entries in _pool.Values)
            {
                foreach (PooledEntry entry in entries)
                {
                    // When the id belongs to a prefab load, ReleaseLoader already destroys the
                    // instance it made. The null check below covers transforms destroyed before
                    // Clear.
                    Singleton<BundleLoadManager>.Get().ReleaseLoader(entry.loaderId);
                    if (entry.transform != null)
                    {
                        Object.Destroy(entry.transform.gameObject);
                    }
                }
            }
            // Only the parked entries are cleared. The type roots stay and are reused by later
            // calls to Push.
            _pool.Clear();
        }
    }
}
