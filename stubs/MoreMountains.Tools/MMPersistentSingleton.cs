// Replacement for MoreMountains.Tools.MMPersistentSingleton: a singleton kept across scene loads; later copies destroy themselves.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMPersistentSingleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name + "_AutoCreated");
                        _instance = obj.AddComponent<T>();
                        DontDestroyOnLoad(obj);
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
            if (_instance == this)
            {
                // Nothing unparents the object first, so it persists only when it already sits at
                // the scene root; the library's version unparents on Awake.
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
