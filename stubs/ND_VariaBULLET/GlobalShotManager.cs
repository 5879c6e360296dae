// Replacement for ND_VariaBULLET GlobalShotManager: counts the bullets in flight (found or created on first use).
using UnityEngine;

namespace ND_VariaBULLET
{
    public class GlobalShotManager : MonoBehaviour
    {
        private static GlobalShotManager _instance;

        public int ActiveBullets;

        public static GlobalShotManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GlobalShotManager>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("GlobalShotManager").AddComponent<GlobalShotManager>();
                    }
                }
                return _instance;
            }
        }
    }
}
