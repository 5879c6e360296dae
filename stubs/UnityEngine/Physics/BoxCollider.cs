// Stand-in for Unity's BoxCollider (engine stand-in): a box (center, size) whose world bounds follow the transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 half = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }
    }
}
