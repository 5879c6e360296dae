/*
 * Sets up a terrain zone and marks it as a path after the base assigns its index and trigger
 * collider.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TilemapPath : TilemapTerrain
{
    public override void Initialization(int index, Vector2 size, Vector2 offset)
    {
        base.Initialization(index, size, offset);
        TilemapTerrainType = TilemapTerrainType.TilemapTerrainType_Path;
    }
}
