// Stand-in for Unity's UIBehaviour (engine stand-in): the MonoBehaviour base of the UI components, with the messages they override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnTransformParentChanged()
        {
        }

        protected virtual void OnCanvasHierarchyChanged()
        {
        }
    }
}
