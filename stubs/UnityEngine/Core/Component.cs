// Stand-in for Unity's Component (engine stand-in): owner GameObject, transform, GetComponent forwarding.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        /// <summary>
        /// Still answers after destruction; Unity throws a MissingReferenceException.
        /// </summary>
        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }
    }
}
