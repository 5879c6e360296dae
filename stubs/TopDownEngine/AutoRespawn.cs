// Replacement for TopDownEngine's AutoRespawn: reactivates its object when the player respawns.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class AutoRespawn : MonoBehaviour, Respawnable
    {
        public bool IgnoreCheckpointsAlwaysRespawn = true;
        public List<CheckPoint> AssociatedCheckpoints = new List<CheckPoint>();

        public virtual void OnPlayerRespawn(CheckPoint checkpoint, Character player)
        {
            if (IgnoreCheckpointsAlwaysRespawn || AssociatedCheckpoints.Contains(checkpoint))
            {
                gameObject.SetActive(true);
                Health health = GetComponent<Health>();
                if (health != null)
                {
                    health.ResetHealthToMaxHealth();
                }
            }
        }
    }
}
