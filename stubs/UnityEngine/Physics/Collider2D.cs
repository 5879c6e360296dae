// Stand-in for Unity's Collider2D (engine stand-in): data only (isTrigger, offset, bounds, composite); ray casts test its shape.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset = Vector2.zero;
        public bool usedByComposite;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }

        public CompositeCollider2D composite
        {
            get { return usedByComposite ? GetComponent<CompositeCollider2D>() : null; }
        }

        // Distance along the unit world direction to where the ray enters this collider's shape.
        internal virtual bool CastRay(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            distance = 0f;
            return false;
        }

        // The ray in this transform's local space; a step of 1 along the local direction is 1 world unit.
        internal void ToLocal(Vector2 origin, Vector2 direction, out Vector2 localOrigin, out Vector2 localDirection)
        {
            Vector3 o = new Vector3(origin.x, origin.y, transform.position.z);
            localOrigin = transform.InverseTransformPoint(o);
            localDirection = (Vector2)transform.InverseTransformPoint(o + (Vector3)direction) - localOrigin;
        }
    }
}
