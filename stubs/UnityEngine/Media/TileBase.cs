// Stand-in for Unity's TileBase and Tile (engine stand-in): tile assets a Tilemap stores; a Tile holds its sprite and colour.
namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
