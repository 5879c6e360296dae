// Stand-in for Unity's RaycastHit2D (engine stand-in): the result of a 2D ray cast; true when something was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public float distance { get; set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
