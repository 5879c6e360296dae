// The game's dictionary type.
using System.Collections.Generic;

public class Map<K, V> : Dictionary<K, V>
{
}
