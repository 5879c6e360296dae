// Kinds of tilemap zones shown on the minimap.
public enum TilemapTerrainType
{
    TilemapTerrainType_Room,
    TilemapTerrainType_Path,
}
