// Kinds of generated rooms; Normal is a plain battle room.
public enum TilemapRoomType
{
    TilemapRoomType_Normal,
    TilemapRoomType_Boss,
    TilemapRoomType_Challenge,
    TilemapRoomType_Coin,
    TilemapRoomType_Shop,
    TilemapRoomType_Treasure,
    TilemapRoomType_Weapon,
}
