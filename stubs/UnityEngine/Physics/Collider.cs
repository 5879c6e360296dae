// Stand-in for Unity's 3D Collider (engine stand-in): data only (enabled, isTrigger, bounds); nothing is simulated.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }
}
