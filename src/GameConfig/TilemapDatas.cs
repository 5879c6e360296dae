// The room layout records read from tilemap.data with BinaryFormatter (must live in the game assembly).
using System;

namespace GameConfig
{
    [Serializable]
    public class TilemapDatas
    {
    }
}
