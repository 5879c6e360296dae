// An enemy's data asset (name and icon shown on the defeat and respawn screens).
using UnityEngine;

public class EnemyData : BaseData
{
}
