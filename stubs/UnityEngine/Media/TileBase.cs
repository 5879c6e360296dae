// Stand-in for Unity's TileBase and Tile (engine stand-in): tile assets a Tilemap stores.
namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
    }
}
