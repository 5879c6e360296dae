// Stand-in for Unity's Physics2D (engine stand-in): ray casts against the shapes of the active 2D colliders; nothing is simulated.
using System;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero)
            {
                return best;
            }
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float d;
                if (collider.CastRay(origin, dir, distance, out d) && d < bestDistance)
                {
                    bestDistance = d;
                    // This stub fills in only collider and distance, while Unity's RaycastHit2D
                    // also carries point, normal and fraction.
                    best.collider = collider;
                    best.distance = d;
                }
            }
            return best;
        }

        // Entry distance of the ray o + d*t into the box [lo, hi]; a ray starting inside hits at 0.
        internal static bool SlabTest(Vector2 o, Vector2 d, Vector2 lo, Vector2 hi, float maxDistance, out float distance)
        {
            float tMin = 0f;
            float tMax = maxDistance;
            distance = 0f;
            if (!Slab(o.x, d.x, lo.x, hi.x, ref tMin, ref tMax) || !Slab(o.y, d.y, lo.y, hi.y, ref tMin, ref tMax))
            {
                return false;
            }
            distance = tMin;
            return true;
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1E-9f)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d;
            float t2 = (hi - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        // Walks the unit cells along the ray (in the tilemap's local space) and stops at the first filled one.
        internal static bool CellCast(Tilemap tilemap, Vector2 o, Vector2 d, float maxDistance, out float distance)
        {
            distance = 0f;
            BoundsInt cb = tilemap.cellBounds;
            float enter;
            if (cb.size.x <= 0 || cb.size.y <= 0 || !SlabTest(o, d, new Vector2(cb.xMin, cb.yMin), new Vector2(cb.xMax, cb.yMax), maxDistance, out enter))
            {
                return false;
            }
            float tEnd = maxDistance;
            float exit;
            SlabExit(o, d, new Vector2(cb.xMin, cb.yMin), new Vector2(cb.xMax, cb.yMax), out exit);
            tEnd = Math.Min(tEnd, exit);
            Vector2 p = o + d * enter;
            int cx = Mathf.FloorToInt(p.x);
            int cy = Mathf.FloorToInt(p.y);
            if (d.x < 0f && p.x == cx) cx--;
            if (d.y < 0f && p.y == cy) cy--;
            int stepX = d.x > 0f ? 1 : -1;
            int stepY = d.y > 0f ? 1 : -1;
            float tDeltaX = d.x != 0f ? Math.Abs(1f / d.x) : float.PositiveInfinity;
            float tDeltaY = d.y != 0f ? Math.Abs(1f / d.y) : float.PositiveInfinity;
            float tMaxX = d.x != 0f ? ((stepX > 0 ? cx + 1 : cx) - o.x) / d.x : float.PositiveInfinity;
            float tMaxY = d.y != 0f ? ((stepY > 0 ? cy + 1 : cy) - o.y) / d.y : float.PositiveInfinity;
            float t = enter;
            while (t <= tEnd)
            {
                // Every filled cell counts here as a whole unit square in the tilemap's local
                // space, whatever the grid's cell size or the tile's collider type; Unity instead
                // uses each tile's own collider shape, and tiles with no collider type block
                // nothing.
                if (tilemap.HasTile2D(cx, cy))
                {
                    distance = t;
                    return true;
                }
                if (tMaxX < tMaxY)
                {
                    t = tMaxX;
                    tMaxX += tDeltaX;
                    cx += stepX;
                }
                else
                {
                    t = tMaxY;
                    tMaxY += tDeltaY;
                    cy += stepY;
                }
            }
            return false;
        }

        private static void SlabExit(Vector2 o, Vector2 d, Vector2 lo, Vector2 hi, out float exit)
        {
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            Slab(o.x, d.x, lo.x, hi.x, ref tMin, ref tMax);
            Slab(o.y, d.y, lo.y, hi.y, ref tMin, ref tMax);
            exit = tMax;
        }
    }
}
