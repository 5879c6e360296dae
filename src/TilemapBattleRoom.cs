// A room that holds a fight: listens to game events while enabled, counts enemy deaths while active, and picks free spawn cells inside its area.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

public class TilemapBattleRoom : TilemapRoom, MMEventListener<MMGameEvent>
{
    protected bool isActive;
    protected bool isDisable;

    public virtual void OnMMEvent(MMGameEvent gameEvent)
    {
        switch (gameEvent.EventName)
        {
            case "EnemyDeath":
                if (isActive)
                    KillEnemy();
                break;
            case "UnlockDoors":
                if (isActive)
                {
                    isActive = false;
                    TilemapManager.Instance.UnlockDoors(index);
                }
                break;
        }
    }

    protected virtual IEnumerator SpawnEnemies()
    {
        yield break;
    }

    protected virtual void KillEnemy()
    {
    }

    // A random free cell (ground, no wall, hole or obstacle) inside the room's trigger area; the
    // room centre if none is found in 100 draws.
    protected Vector3 CheckSpawnPoint()
    {
        Bounds bounds = _collider2D.bounds;
        int minX = Mathf.FloorToInt(bounds.min.x);
        int maxX = Mathf.CeilToInt(bounds.max.x);
        int minY = Mathf.FloorToInt(bounds.min.y);
        int maxY = Mathf.CeilToInt(bounds.max.y);
        for (int i = 0; i < 100; i++)
        {
            Vector3Int cell = new Vector3Int(Random.Range(minX, maxX), Random.Range(minY, maxY), 0);
            if (TilemapManager.Instance.CheckPoint(index, cell))
            {
                return new Vector3(cell.x, cell.y, 0f);
            }
        }
        return TilemapManager.Instance.GetRoomPos(index);
    }

    protected virtual void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }

    protected virtual void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }
}
