// Stand-in for Unity's BoxCollider2D (engine stand-in): a box (size, offset) in the transform's space.
using System;

namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector2 half = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(offset - half), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + half));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(half.x, -half.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-half.x, half.y)));
                return b;
            }
        }

        /// <summary>
        /// Stub-only ray test against the box around offset in local space, with negative sizes
        /// taken as positive.
        /// </summary>
        internal override bool CastRay(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Vector2 o;
            Vector2 d;
            ToLocal(origin, direction, out o, out d);
            Vector2 half = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
            return Physics2D.SlabTest(o, d, offset - half, offset + half, maxDistance, out distance);
        }
    }
}
