// A room that holds a fight: the base of the normal rooms and the object of the challenge and boss rooms. Entering locks its doors once and starts the fight; deaths count only while active; "UnlockDoors" ends it.
using System.Collections;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TilemapBattleRoom : TilemapRoom, MMEventListener<MMGameEvent>
{
    // 挑战房的精英怪数量
    public int challengeEnemyCount = 4;

    protected bool isActive;
    protected bool isDisable;
    protected int challengeEnemyLeft;

    // GenerateDoors files the boss room's doors under battleRoomCount and the challenge room's under battleRoomCount + 1.
    public int DoorIndex
    {
        get
        {
            switch (tilemapRoomType)
            {
                case TilemapRoomType.TilemapRoomType_Boss:
                    return TilemapManager.Instance.battleRoomCount;
                case TilemapRoomType.TilemapRoomType_Challenge:
                    return TilemapManager.Instance.battleRoomCount + 1;
                default:
                    return index;
            }
        }
    }

    protected override void ActiveZone()
    {
        base.ActiveZone();
        // 普通战斗房在 TilemapNormalRoom 里开战
        if (!isDisable && tilemapRoomType != TilemapRoomType.TilemapRoomType_Normal)
        {
            isActive = true;
            isDisable = true;
            StartCoroutine(SpawnEnemies());
            MMPersistentSingleton<GameManager>.Instance.GameState = GameState.GameState_NormalBattle;
            TilemapManager.Instance.LockDoors(DoorIndex);
        }
    }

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
                    MMPersistentSingleton<GameManager>.Instance.GameState = GameState.GameState_Idle;
                    TilemapManager.Instance.UnlockDoors(DoorIndex);
                }
                break;
        }
    }

    // 挑战房：一波精英怪（boss 房的 boss 在生成地图时已放好）
    protected virtual IEnumerator SpawnEnemies()
    {
        if (tilemapRoomType != TilemapRoomType.TilemapRoomType_Challenge)
            yield break;
        challengeEnemyLeft = challengeEnemyCount;
        for (int i = 0; i < challengeEnemyCount; i++)
        {
            yield return new WaitForSeconds(Random.Range(0f, 0.5f));
            TilemapManager.Instance.GenerateEnemy(CheckSpawnPoint(), Random.Range(0, TilemapManager.Instance.EnemyPrefabs.Length));
        }
    }

    // 挑战房的最后一只精英怪死亡：掉落挑战奖励并播放清房动画（动画结束发 UnlockDoors）
    protected virtual void KillEnemy()
    {
        if (challengeEnemyLeft > 0)
        {
            challengeEnemyLeft--;
            if (challengeEnemyLeft == 0)
            {
                MMSingleton<LevelManager>.Instance.SpawnChallengeRoomReward(TilemapManager.Instance.GetRoomPos(index));
                Singleton<UINotify>.Get().SendNotification(UIEvent.PlayRoomClearFx);
            }
        }
    }

    // A random free cell (ground, no wall, hole or object) inside the room's trigger area; the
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
