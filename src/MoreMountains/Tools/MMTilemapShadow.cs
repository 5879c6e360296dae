// The game's changed MoreMountains MMTilemapShadow: copies the reference tilemap's cells into this object's shadow tilemap; UpdateShadows is public.
using UnityEngine;
using UnityEngine.Tilemaps;

namespace MoreMountains.Tools
{
    public class MMTilemapShadow : MonoBehaviour
    {
        /// the tilemap whose cells the shadow copies
        public Tilemap ReferenceTilemap;

        protected Tilemap _tilemap;

        /// <summary>
        /// 生成阴影: clears the shadow tilemap and puts the reference's tile in every occupied cell.
        /// </summary>
        public virtual void UpdateShadows()
        {
            if (_tilemap == null)
            {
                _tilemap = GetComponent<Tilemap>();
            }
            if (_tilemap == null || ReferenceTilemap == null)
            {
                return;
            }
            _tilemap.ClearAllTiles();
            foreach (Vector3Int position in ReferenceTilemap.cellBounds.allPositionsWithin)
            {
                if (ReferenceTilemap.HasTile(position))
                {
                    _tilemap.SetTile(position, ReferenceTilemap.GetTile(position));
                }
            }
        }
    }
}
