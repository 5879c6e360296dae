/*
 * Marks the zone as a room. On player entry it adds a room-guide notification carrying its room
 * type after the base minimap update.
 */
using UnityEngine;

public class TilemapRoom : TilemapTerrain
{
    public TilemapRoomType tilemapRoomType;
    public override void Initialization(int index, Vector2 size, Vector2 offset)
    {
        base.Initialization(index, size, offset);
        TilemapTerrainType = TilemapTerrainType.TilemapTerrainType_Room;
    }

    protected override void ActiveZone()
    {
        base.ActiveZone();
        Singleton<UINotify>.Get().SendNotification(UIEvent.RoomGuide, tilemapRoomType);
    }
}
