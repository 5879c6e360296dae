// Replacement for MoreMountains.Tools.MMPoolableObject: a pooled object that goes back to the pool by deactivating, optionally after LifeTime seconds.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMPoolableObject : MonoBehaviour
    {
        public float LifeTime = 0f;

        protected float _lifeTimeLeft;

        public virtual void Destroy()
        {
            gameObject.SetActive(false);
        }

        protected virtual void Update()
        {
            if (LifeTime > 0f)
            {
                _lifeTimeLeft -= Time.deltaTime;
                if (_lifeTimeLeft <= 0f)
                {
                    Destroy();
                }
            }
        }

        protected virtual void OnEnable()
        {
            _lifeTimeLeft = LifeTime;
        }
    }
}
