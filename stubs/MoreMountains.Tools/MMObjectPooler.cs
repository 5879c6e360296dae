// Replacement for MoreMountains.Tools.MMObjectPooler: base of the poolers; keeps inactive instances under a waiting-pool object.
using UnityEngine;

namespace MoreMountains.Tools
{
    public abstract class MMObjectPooler : MonoBehaviour
    {
        protected GameObject _waitingPool;

        protected virtual void Awake()
        {
            FillObjectPool();
        }

        protected virtual void CreateWaitingPool()
        {
            if (_waitingPool == null)
            {
                _waitingPool = new GameObject("[" + GetType().Name + "] " + name);
            }
        }

        protected virtual GameObject AddOneObjectToThePool(GameObject prefab)
        {
            CreateWaitingPool();
            GameObject newGameObject = Instantiate(prefab);
            newGameObject.SetActive(false);
            newGameObject.transform.SetParent(_waitingPool.transform);
            newGameObject.name = prefab.name;
            return newGameObject;
        }

        public abstract void FillObjectPool();

        public abstract GameObject GetPooledGameObject();
    }
}
