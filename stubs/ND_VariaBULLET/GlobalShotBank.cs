// Replacement for ND_VariaBULLET GlobalShotBank: the shared bank of spare bullets, kept inactive under the bank (found or created on first use).
using System.Collections.Generic;
using UnityEngine;

namespace ND_VariaBULLET
{
    public class GlobalShotBank : MonoBehaviour
    {
        private static GlobalShotBank _instance;

        public int PoolMaxSize = 100;

        private readonly List<GameObject> _pool = new List<GameObject>();

        public static GlobalShotBank Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GlobalShotBank>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("GlobalShotBank").AddComponent<GlobalShotBank>();
                    }
                }
                return _instance;
            }
        }

        public int PoolCount
        {
            get
            {
                _pool.RemoveAll(shot => shot == null);
                return _pool.Count;
            }
        }

        public void AddToPool(GameObject shot, Transform parent)
        {
            shot.SetActive(false);
            shot.transform.SetParent(parent);
            if (!_pool.Contains(shot))
            {
                _pool.Add(shot);
            }
        }
    }
}
