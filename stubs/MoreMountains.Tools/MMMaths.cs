// Replacement for MoreMountains.Tools.MMMaths: the math helpers the game calls.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        public static Vector3 RandomVector3(Vector3 minimum, Vector3 maximum)
        {
            return new Vector3(Random.Range(minimum.x, maximum.x),
                Random.Range(minimum.y, maximum.y),
                Random.Range(minimum.z, maximum.z));
        }
    }
}
