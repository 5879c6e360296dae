// Stand-in for Unity's TilemapCollider2D (engine stand-in): one box per filled cell of the Tilemap on the same GameObject.
namespace UnityEngine.Tilemaps
{
    public class TilemapCollider2D : Collider2D
    {
        internal override bool CastRay(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
        {
            Tilemap tilemap = GetComponent<Tilemap>();
            distance = 0f;
            if (tilemap == null || usedByComposite)
            {
                return false;
            }
            Vector2 o;
            Vector2 d;
            ToLocal(origin, direction, out o, out d);
            return Physics2D.CellCast(tilemap, o - offset, d, maxDistance, out distance);
        }
    }
}
