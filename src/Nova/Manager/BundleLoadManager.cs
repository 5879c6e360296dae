// The studio framework's loader: loads from Resources, gives each load an id, and releases it.
using System.Collections.Generic;
using UnityEngine;

namespace Nova.Manager
{
    public class BundleLoadManager
    {
        public static int index;

        private readonly Dictionary<int, Object> _loaded = new Dictionary<int, Object>();

        public LoadData Load(string path)
        {
            return Load(path, false);
        }

        // A prefab comes back as a new instance named like the asset; other assets come back as
        // loaded. fromResources is not read: every load comes from Resources.
        public LoadData Load(string path, bool fromResources)
        {
            Object asset = Resources.Load(path);
            if (asset is GameObject prefab)
            {
                GameObject instance = Object.Instantiate(prefab);
                instance.name = prefab.name;
                asset = instance;
            }
            LoadData loadData = new LoadData();
            loadData.loaderId = index++;
            loadData.assets = asset;
            if (asset != null)
            {
                _loaded.Add(loadData.loaderId, asset);
            }
            return loadData;
        }

        // An instance the loader made is destroyed with its loader.
        public void ReleaseLoader(int loaderId)
        {
            if (_loaded.TryGetValue(loaderId, out Object asset))
            {
                _loaded.Remove(loaderId);
                if (asset is GameObject instance && instance != null)
                {
                    Object.Destroy(instance);
                }
            }
        }
    }
}
