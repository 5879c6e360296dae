// Stand-in for Unity's CompositeCollider2D (engine stand-in): its paths are the outlines of the cells of the Tilemap on the same GameObject.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class CompositeCollider2D : Collider2D
    {
        /// <summary>
        /// Unlike Unity, which merges the colliders marked usedByComposite, every outline here is
        /// rebuilt on each call from the Tilemap's filled cells; an index past the last path throws
        /// from the list indexer.
        /// </summary>
        public int GetPath(int index, List<Vector2> points)
        {
            List<Vector2> path = BuildPaths()[index];
            points.Clear();
            points.AddRange(path);
            return path.Count;
        }

        /// <summary>
        /// Stub-only ray test: with a Tilemap on this GameObject, the ray is taken to local space,
        /// offset removed, and tested against the filled cells; without one nothing is hit.
        /// </summary>
        internal override bool CastRay(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            distance = 0f;
            if (tilemap == null)
            {
                return false;
            }
            Vector2 o;
            Vector2 d;
            ToLocal(origin, direction, out o, out d);
            return Physics2D.CellCast(tilemap, o - offset, d, maxDistance, out distance);
        }

        // Closed outlines in local space, filled side on the left; sorted by their lowest, then leftmost point.
        private List<List<Vector2>> BuildPaths()
        {
            List<List<Vector2>> result = new List<List<Vector2>>();
            Tilemap tilemap = GetComponent<Tilemap>();
            if (tilemap == null)
            {
                return result;
            }
            HashSet<Vector2Int> cells = tilemap.FilledCells2D();
            Dictionary<Vector2Int, List<Vector2Int>> edges = new Dictionary<Vector2Int, List<Vector2Int>>();
            foreach (Vector2Int c in cells)
            {
                // Each side facing an empty cell becomes an edge running counterclockwise around
                // its cell; for cells (0,0) and (1,0) the walk from the lowest corner (0,0) visits
                // (1,0), (2,0), (2,1), (1,1), (0,1), and Simplify then drops (1,0) and (1,1) as
                // straight-through points, leaving four corners.
                if (!cells.Contains(c + Vector2Int.down)) AddEdge(edges, new Vector2Int(c.x, c.y), new Vector2Int(c.x + 1, c.y));
                if (!cells.Contains(c + Vector2Int.right)) AddEdge(edges, new Vector2Int(c.x + 1, c.y), new Vector2Int(c.x + 1, c.y + 1));
                if (!cells.Contains(c + Vector2Int.up)) AddEdge(edges, new Vector2Int(c.x + 1, c.y + 1), new Vector2Int(c.x, c.y + 1));
                if (!cells.Contains(c + Vector2Int.left)) AddEdge(edges, new Vector2Int(c.x, c.y + 1), new Vector2Int(c.x, c.y));
            }
            List<List<Vector2Int>> loops = new List<List<Vector2Int>>();
            while (edges.Count > 0)
            {
                Vector2Int start = FirstKey(edges);
                List<Vector2Int> loop = new List<Vector2Int>();
                Vector2Int from = start;
                Vector2Int dir = Vector2Int.zero;
                Vector2Int firstDir = Vector2Int.zero;
                while (true)
                {
                    Vector2Int to = TakeEdge(edges, from, dir);
                    loop.Add(from);
                    dir = to - from;
                    if (loop.Count == 1)
                    {
                        firstDir = dir;
                    }
                    from = to;
                    if (from == start && ClosesAtStart(edges, start, dir, firstDir))
                    {
                        break;
                    }
                }
                loops.Add(Simplify(loop));
            }
            loops.Sort((a, b) =>
            {
                Vector2Int la = Lowest(a);
                Vector2Int lb = Lowest(b);
                return la.y != lb.y ? la.y.CompareTo(lb.y) : la.x.CompareTo(lb.x);
            });
            foreach (List<Vector2Int> loop in loops)
            {
                List<Vector2> path = new List<Vector2>(loop.Count);
                foreach (Vector2Int p in loop)
                {
                    path.Add(new Vector2(p.x + offset.x, p.y + offset.y));
                }
                result.Add(path);
            }
            return result;
        }

        private static void AddEdge(Dictionary<Vector2Int, List<Vector2Int>> edges, Vector2Int from, Vector2Int to)
        {
            List<Vector2Int> list;
            if (!edges.TryGetValue(from, out list))
            {
                list = new List<Vector2Int>(1);
                edges.Add(from, list);
            }
            list.Add(to);
        }

        private static Vector2Int FirstKey(Dictionary<Vector2Int, List<Vector2Int>> edges)
        {
            Vector2Int best = default;
            bool found = false;
            foreach (Vector2Int k in edges.Keys)
            {
                if (!found || k.y < best.y || (k.y == best.y && k.x < best.x))
                {
                    best = k;
                    found = true;
                }
            }
            return best;
        }

        // At a corner shared by two diagonal cells, prefer a left turn, then straight on, so each cell group keeps its own outline.
        private static int Rank(Vector2Int dir, Vector2Int next)
        {
            if (dir == Vector2Int.zero || next == new Vector2Int(-dir.y, dir.x))
            {
                return 0;
            }
            return next == dir ? 1 : next == new Vector2Int(dir.y, -dir.x) ? 2 : 3;
        }

        private static Vector2Int TakeEdge(Dictionary<Vector2Int, List<Vector2Int>> edges, Vector2Int from, Vector2Int dir)
        {
            List<Vector2Int> list = edges[from];
            int pick = 0;
            for (int i = 1; i < list.Count; i++)
            {
                if (Rank(dir, list[i] - from) < Rank(dir, list[pick] - from))
                {
                    pick = i;
                }
            }
            Vector2Int to = list[pick];
            list.RemoveAt(pick);
            if (list.Count == 0)
            {
                edges.Remove(from);
            }
            return to;
        }

        // Back at the start corner: the loop is closed when its first edge is the one the turn rule would take next.
        private static bool ClosesAtStart(Dictionary<Vector2Int, List<Vector2Int>> edges, Vector2Int start, Vector2Int dir, Vector2Int firstDir)
        {
            List<Vector2Int> list;
            if (!edges.TryGetValue(start, out list))
            {
                return true;
            }
            foreach (Vector2Int to in list)
            {
                if (Rank(dir, to - start) < Rank(dir, firstDir))
                {
                    return false;
                }
            }
            return true;
        }

        private static List<Vector2Int> Simplify(List<Vector2Int> loop)
        {
            List<Vector2Int> result = new List<Vector2Int>(loop.Count);
            int n = loop.Count;
            for (int i = 0; i < n; i++)
            {
                Vector2Int prev = loop[(i + n - 1) % n];
                Vector2Int next = loop[(i + 1) % n];
                Vector2Int d1 = loop[i] - prev;
                Vector2Int d2 = next - loop[i];
                if (d1 != d2)
                {
                    result.Add(loop[i]);
                }
            }
            return result;
        }

        private static Vector2Int Lowest(List<Vector2Int> loop)
        {
            Vector2Int best = loop[0];
            foreach (Vector2Int p in loop)
            {
                if (p.y < best.y || (p.y == best.y && p.x < best.x))
                {
                    best = p;
                }
            }
            return best;
        }
    }
}
