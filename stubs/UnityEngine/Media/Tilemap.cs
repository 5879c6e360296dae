// Stand-in for Unity's Tilemap (engine stand-in): a real store of tiles by cell with Unity's bounds rules; cells are 1 unit, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour
    {
        [SerializeField] private Vector3Int m_Origin;
        [SerializeField] private Vector3Int m_Size;

        private Dictionary<Vector3Int, TileBase> _tiles;
        private Tilemap _tilesOwner;

        private Dictionary<Vector3Int, TileBase> Tiles
        {
            get
            {
                if (_tiles == null)
                {
                    _tiles = new Dictionary<Vector3Int, TileBase>();
                }
                else if (!ReferenceEquals(_tilesOwner, this))
                {
                    _tiles = new Dictionary<Vector3Int, TileBase>(_tiles);
                }
                _tilesOwner = this;
                return _tiles;
            }
        }

        public Vector3Int origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3Int size { get { return m_Size; } set { m_Size = value; } }
        public BoundsInt cellBounds { get { return new BoundsInt(m_Origin, m_Size); } }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                Tiles.Remove(position);
                return;
            }
            Tiles[position] = tile;
            Grow(position);
        }

        public void SetTiles(Vector3Int[] positionArray, TileBase[] tileArray)
        {
            for (int i = 0; i < positionArray.Length; i++)
            {
                SetTile(positionArray[i], tileArray[i]);
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            TileBase tile;
            return Tiles.TryGetValue(position, out tile) ? tile : null;
        }

        public bool HasTile(Vector3Int position)
        {
            return GetTile(position) != null;
        }

        public void SwapTile(TileBase changeTile, TileBase newTile)
        {
            List<Vector3Int> cells = new List<Vector3Int>();
            foreach (KeyValuePair<Vector3Int, TileBase> pair in Tiles)
            {
                if (pair.Value == changeTile)
                {
                    cells.Add(pair.Key);
                }
            }
            foreach (Vector3Int cell in cells)
            {
                SetTile(cell, newTile);
            }
        }

        public void ClearAllTiles()
        {
            Tiles.Clear();
            m_Origin = Vector3Int.zero;
            m_Size = Vector3Int.zero;
        }

        public void RefreshAllTiles()
        {
            // Nothing is drawn, so there is nothing to refresh.
        }

        // Drops the tiles outside origin/size.
        public void ResizeBounds()
        {
            BoundsInt bounds = cellBounds;
            List<Vector3Int> outside = new List<Vector3Int>();
            foreach (Vector3Int cell in Tiles.Keys)
            {
                if (!bounds.Contains(cell))
                {
                    outside.Add(cell);
                }
            }
            foreach (Vector3Int cell in outside)
            {
                Tiles.Remove(cell);
            }
        }

        private void Grow(Vector3Int cell)
        {
            if (m_Size.x <= 0 || m_Size.y <= 0 || m_Size.z <= 0)
            {
                m_Origin = cell;
                m_Size = Vector3Int.one;
                return;
            }
            Vector3Int max = m_Origin + m_Size;
            Vector3Int min = new Vector3Int(System.Math.Min(m_Origin.x, cell.x), System.Math.Min(m_Origin.y, cell.y), System.Math.Min(m_Origin.z, cell.z));
            max = new Vector3Int(System.Math.Max(max.x, cell.x + 1), System.Math.Max(max.y, cell.y + 1), System.Math.Max(max.z, cell.z + 1));
            m_Origin = min;
            m_Size = max - min;
        }

        /// <summary>
        /// Stub-only helper with no Unity counterpart: true when any layer from origin.z up to
        /// origin.z + size.z - 1 holds a tile at (x, y), so an empty map with size.z 0 checks no
        /// layer and gives false.
        /// </summary>
        internal bool HasTile2D(int x, int y)
        {
            for (int z = m_Origin.z; z < m_Origin.z + m_Size.z; z++)
            {
                if (HasTile(new Vector3Int(x, y, z)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stub-only helper: the xy of every stored tile with z dropped, so tiles stacked at one
        /// (x, y) give one cell; CompositeCollider2D outlines these.
        /// </summary>
        internal HashSet<Vector2Int> FilledCells2D()
        {
            HashSet<Vector2Int> cells = new HashSet<Vector2Int>();
            foreach (KeyValuePair<Vector3Int, TileBase> pair in Tiles)
            {
                if (pair.Value != null)
                {
                    cells.Add(new Vector2Int(pair.Key.x, pair.Key.y));
                }
            }
            return cells;
        }
    }
}
