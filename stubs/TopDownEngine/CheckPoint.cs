// Replacement for TopDownEngine's CheckPoint: places the player and notifies its respawnables.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.TopDownEngine
{
    public class CheckPoint : MonoBehaviour
    {
        public int CheckPointOrder;

        protected List<Respawnable> _listeners = new List<Respawnable>();

        public virtual void SpawnPlayer(Character player)
        {
            // This only moves the player; TopDownEngine's CheckPoint calls the character's own
            // respawn method.
            player.transform.position = transform.position;
            foreach (Respawnable listener in _listeners)
            {
                listener.OnPlayerRespawn(this, player);
            }
        }

        public virtual void AssignObjectToCheckPoint(Respawnable listener)
        {
            if (!_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }
    }
}
