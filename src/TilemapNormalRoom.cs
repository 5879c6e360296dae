/*
 * Runs a combat room that spawns enemies in waves. On first player entry it locks the doors and
 * starts a wave; each enemy death counts down, and an empty count starts the next wave or, once no
 * waves remain, spawns the room reward. A wave's size comes from room area, density, a per-room
 * difficulty roll and the total level. A roll then splits that size into two to four groups drawn
 * from per-world melee, range and mage id tables. Range enemies are promoted per enemy by level
 * thresholds, and the list is shuffled before spawning with short random delays.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
public class TilemapNormalRoom : TilemapBattleRoom
{
    /// <summary>
    /// Room width times height, taken from TilemapManager's lists at this room's index, not from
    /// the collider size.
    /// </summary>
    [MMReadOnly]
    public int roomArea;
    /// <summary>
    /// Random factor drawn once per room between the manager's minimum and maximum, so both waves
    /// of a room share it.
    /// </summary>
    [MMReadOnly]
    public float roomDifficulty;
    /// <summary>
    /// Enemies left in the current wave. KillEnemy counts it down, and reaching zero calls
    /// SpawnEnemies again.
    /// </summary>
    [MMReadOnly]
    public int enemyCount;
    /// <summary>
    /// Waves still to spawn. It starts at 2 and each spawned wave lowers it, so the third
    /// SpawnEnemies call gives the reward instead.
    /// </summary>
    [MMReadOnly]
    public int wave;

    /// <summary>
    /// Per-group counts, ids and range flags for the current wave, set by the composition branches
    /// in SpawnEnemies and read by the four fill loops.
    /// </summary>
    private int enemyType1Count;
    private int enemyType2Count;
    private int enemyType3Count;
    private int enemyType4Count;

    private int enemyType1Id;
    private int enemyType2Id;
    private int enemyType3Id;
    private int enemyType4Id;

    private bool enemyType1IsRange;
    private bool enemyType2IsRange;
    private bool enemyType3IsRange;
    private bool enemyType4IsRange;

    public override void Initialization(int index, Vector2 size, Vector2 offset)
    {
        base.Initialization(index, size, offset);
        roomArea = TilemapManager.Instance.widthList[index] *
                   TilemapManager.Instance.heightList[index];
        roomDifficulty = Random.Range(TilemapManager.Instance.roomDifficultyMinFactor,
            TilemapManager.Instance.roomDifficultyMaxFactor);

        wave = 2;
    }

    protected override IEnumerator SpawnEnemies()
    {
        if (wave > 0)
        {
            // Integer Random.Range excludes the maximum, so this roll is 0 to 99 and chooses the
            // composition branch below.
            int randomRatio = Random.Range(0, 100);
            // Example: area 100, density 0.05, difficulty 1.2, total level 4 and exponent 0.5 give
            // 100 × 0.05 × 1.2 × 2 = 12, which takes the branch for more than 9 enemies.
            enemyCount = Mathf.RoundToInt(roomArea * TilemapManager.Instance.roomDensityFactor * roomDifficulty *
                                          Mathf.Pow(TilemapManager.Instance.CurrentTotalLevel,
                                              TilemapManager.Instance.roomDifficultyFloatFactor));

            // Only the chosen branch sets range flags, so they are cleared first to keep the
            // previous wave's flags from leaking into this one.
            enemyType1IsRange = false;
            enemyType2IsRange = false;
            enemyType3IsRange = false;
            enemyType4IsRange = false;
            // Up to 5 enemies: two groups, either melee with range or range with mage, at even
            // odds.
            if (enemyCount<=5)
            {
                if (randomRatio < 50)
                {
                    // Example: 5 enemies give RoundToInt(1.75) = 2 melee, and the other 3 are
                    // range.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.35f);
                    // CurrentWorld counts from 1, so world 1 uses row 0 of each id table; the
                    // exclusive maximum lets the index cover the whole row.
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = enemyCount - enemyType1Count;
                    enemyType2Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2IsRange = true;
                }
                else
                {
                    // Example: 5 enemies give RoundToInt(3.25) = 3 range and 2 mage.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.65f);
                    enemyType1Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType1IsRange = true;
                    enemyType2Count = enemyCount - enemyType1Count;
                    enemyType2Id = mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                }
            }
            else if (enemyCount <= 9)
            {
                // 6 to 9 enemies: 40% melee, range and mage; 30% two different melee and range;
                // 30% melee and two different range.
                if (randomRatio < 40)
                {
                    // Example: 8 enemies give RoundToInt(2.8) = 3 melee, RoundToInt(3.2) = 3
                    // range, and the other 2 are mage.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.35f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.4f);
                    enemyType2Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2IsRange = true;
                    enemyType3Count = enemyCount - enemyType1Count - enemyType2Count;
                    enemyType3Id = mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                }
                else if(randomRatio<70)
                {
                    // Example: 8 enemies give 1 melee of each kind, and the other 6 are range.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.125f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld-1]
                        [Random.Range(0,meleeEnemyIdList[TilemapManager.Instance.CurrentWorld-1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.125f);
                    // The id is rolled again until it differs from the first group's. The loop
                    // ends only if the world's melee row holds at least two ids, and every row in
                    // meleeEnemyIdList does.
                    do
                    {
                        enemyType2Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                            [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType2Id == enemyType1Id);

                    enemyType3Count = enemyCount - enemyType1Count - enemyType2Count;
                    enemyType3Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType3IsRange = true;
                }
                else
                {
                    // Example: 8 enemies give 2 melee and 3 range, and the other 3 are range of a
                    // different id.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.25f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.375f);
                    enemyType2Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2IsRange = true;
                    enemyType3Count = enemyCount - enemyType1Count - enemyType2Count;
                    // Same re-roll rule as for melee; every row in rangeEnemyIdList holds at least
                    // two ids.
                    do
                    {
                        enemyType3Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                            rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType3Id == enemyType2Id);
                    enemyType3IsRange = true;
                }
            }
            else
            {
                // More than 9 enemies: four groups, split 40/30/30 by the roll as in the middle
                // branch, with mage or a second range kind as the remainder group.
                if (randomRatio < 40)
                {
                    // Example: 12 enemies give RoundToInt(4.2) = 4 melee, 2 and 2 of two range
                    // kinds, and the other 4 are mage.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.35f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.2f);
                    enemyType2Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2IsRange = true;
                    enemyType3Count = Mathf.RoundToInt(enemyCount * 0.2f);
                    do
                    {
                        enemyType3Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                            rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType3Id == enemyType2Id);
                    enemyType3IsRange = true;

                    enemyType4Count = enemyCount - enemyType1Count - enemyType2Count- enemyType3Count;
                    enemyType4Id = mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                }
                else if (randomRatio < 70)
                {
                    // Example: 12 enemies give 2 and 2 melee, RoundToInt(4.8) = 5 range, and the
                    // other 3 are mage.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.175f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.175f);
                    do
                    {
                        enemyType2Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                            [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType2Id == enemyType1Id);
                    enemyType3Count = Mathf.RoundToInt(enemyCount * 0.4f);
                    enemyType3Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType3IsRange = true;

                    enemyType4Count = enemyCount - enemyType1Count - enemyType2Count - enemyType3Count;
                    enemyType4Id = mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        mageEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                }
                else
                {
                    // Example: 12 enemies give 2 and 2 melee, RoundToInt(3.9) = 4 range, and the
                    // other 4 are range of a second kind.
                    enemyType1Count = Mathf.RoundToInt(enemyCount * 0.175f);
                    enemyType1Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                        [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType2Count = Mathf.RoundToInt(enemyCount * 0.175f);
                    do
                    {
                        enemyType2Id = meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1]
                            [Random.Range(0, meleeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType2Id == enemyType1Id);
                    enemyType3Count = Mathf.RoundToInt(enemyCount * 0.325f);
                    enemyType3Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                        rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    enemyType3IsRange = true;

                    enemyType4Count = enemyCount - enemyType1Count - enemyType2Count - enemyType3Count;
                    do
                    {
                        enemyType4Id = rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1][Random.Range(0,
                            rangeEnemyIdList[TilemapManager.Instance.CurrentWorld - 1].Length)];
                    } while (enemyType4Id == enemyType3Id);
                    enemyType4IsRange = true;
                }
            }
            // Collected group by group as 1-based enemy ids; shuffled below before spawning.
            List<int> unshuffledEnemyList = new List<int>();
            for (int i = 0; i < enemyType1Count; i++)
            {
                // Each range enemy rolls 1 to 100 against the current level's three cumulative
                // thresholds to pick one of four tiers from its id's row. Example: at level 5, row
                // {76,88,96}, a roll of 90 passes 76 and 88 but not 96, so it gets tier 2.
                if (enemyType1IsRange) //等级1-3
                {
                    randomRatio = Random.Range(1, 101);
                    // Range ids index rangeEnemyIndexList at id - 1, and CurrentLevel indexes the
                    // ratio table at level - 1, so both must fall within their tables.
                    if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][0])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType1Id - 1][0]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][1])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType1Id - 1][1]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][2])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType1Id - 1][2]);
                    else
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType1Id - 1][3]);
                }
                else
                {
                    // Melee or mage id 2 is added twice for each count, and enemyCount is raised
                    // to match, so the wave ends only after both copies die.
                    if (enemyType1Id == 2) // 与雷管ID相同复制一次
                    {
                        unshuffledEnemyList.Add(enemyType1Id);
                        enemyCount++;
                    }
                    unshuffledEnemyList.Add(enemyType1Id);
                }
            }

            for (int i = 0; i < enemyType2Count; i++)
            {
                if (enemyType2IsRange) //等级1-3
                {
                    randomRatio = Random.Range(1, 101);
                    if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][0])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType2Id - 1][0]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][1])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType2Id - 1][1]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][2])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType2Id - 1][2]);
                    else
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType2Id - 1][3]);
                }
                else
                {
                    // Same tier roll and id 2 duplication as the first group.
                    if (enemyType2Id == 2) // 与雷管ID相同复制一次
                    {
                        unshuffledEnemyList.Add(enemyType2Id);
                        enemyCount++;
                    }

                    unshuffledEnemyList.Add(enemyType2Id);
                }
            }
            for (int i = 0; i < enemyType3Count; i++)
            {
                if (enemyType3IsRange) //等级1-3
                {
                    randomRatio = Random.Range(1, 101);
                    if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][0])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType3Id - 1][0]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][1])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType3Id - 1][1]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][2])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType3Id - 1][2]);
                    else
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType3Id - 1][3]);
                }
                else
                {
                    // Same duplication of id 2 as in the first group.
                    if (enemyType3Id == 2) // 与雷管ID相同复制一次
                    {
                        unshuffledEnemyList.Add(enemyType3Id);
                        enemyCount++;
                    }
                    unshuffledEnemyList.Add(enemyType3Id);
                }
            }
            for (int i = 0; i < enemyType4Count; i++)
            {
                if (enemyType4IsRange) //等级1-3
                {
                    randomRatio = Random.Range(1, 101);
                    if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][0])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType4Id - 1][0]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][1])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType4Id - 1][1]);
                    else if (randomRatio <= rangeEnemyRatioList[TilemapManager.Instance.CurrentLevel - 1][2])
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType4Id - 1][2]);
                    else
                        unshuffledEnemyList.Add(rangeEnemyIndexList[enemyType4Id - 1][3]);
                }
                else
                {
                    // Same duplication of id 2 as in the first group.
                    if (enemyType4Id == 2) // 与雷管ID相同复制一次
                    {
                        unshuffledEnemyList.Add(enemyType4Id);
                        enemyCount++;
                    }
                    unshuffledEnemyList.Add(enemyType4Id);
                }
            }
            
            // Drawing a random entry and removing one entry with the same value keeps the same
            // multiset, so the result is a random order of all entries. Each removal scans the
            // list, so the cost grows with the square of the wave size.
            List<int> enemyList = new List<int>();
            while (unshuffledEnemyList.Count>0)
            {
                int enemyId = unshuffledEnemyList[Random.Range(0,unshuffledEnemyList.Count)];
                enemyList.Add(enemyId);
                unshuffledEnemyList.Remove(enemyId);
            }
            for (int i = 0; i < enemyList.Count; i++)
            {
                // A delay of 0 to 0.5 seconds before each spawn spreads a wave of n enemies over
                // up to n/2 seconds.
                yield return new WaitForSeconds(Random.Range(0f, 0.5f));
                // The elite chance is roomEliteEnemy, raised by 0.15 when the player's artifact
                // has EliteEnemy; for example, 0.1 becomes 0.25. Ids pass to GenerateEnemy as
                // 0-based.
                if (MMSingleton<LevelManager>.Instance.Players[0].CharacterArtifact.EliteEnemy)
                    TilemapManager.Instance.GenerateEnemy(CheckSpawnPoint(), enemyList[i] - 1,
                        (Random.Range(0f, 1f) <= TilemapManager.Instance.roomEliteEnemy+0.15f), true);
                else
                    TilemapManager.Instance.GenerateEnemy(CheckSpawnPoint(), enemyList[i] - 1,
                        (Random.Range(0f, 1f) <= TilemapManager.Instance.roomEliteEnemy), true);
            }

            // Lowered only after the whole wave has been queued.
            wave--;
        }
        else
        {
            // With no waves left, this call spawns the reward at the room's position; the doors
            // open separately through the UnlockDoors event.
            MMSingleton<LevelManager>.Instance.SpawnNormalRoomReward(TilemapManager.Instance.GetRoomPos(index));
        }
    }

    /// <summary>
    /// The guard keeps the count from going below zero; the death that empties the wave starts the
    /// next SpawnEnemies.
    /// </summary>
    protected override void KillEnemy()
    {
        if (enemyCount > 0)
        {
            enemyCount--;
            if (enemyCount == 0)
            {
                StartCoroutine(SpawnEnemies());
            }
        }
    }

    /// <summary>
    /// isDisable limits the battle start to the first entry, and isActive makes OnMMEvent count
    /// deaths until the doors unlock. The base call still sends the minimap and guide notices on
    /// each entry.
    /// </summary>
    protected override void ActiveZone()
    {
        base.ActiveZone();
        if (!isDisable)
        {
            isActive = true;
            isDisable = true;
            StartCoroutine(SpawnEnemies());
            MMPersistentSingleton<GameManager>.Instance.GameState = GameState.GameState_NormalBattle;
            TilemapManager.Instance.LockDoors(index);
        }
    }

    /// <summary>
    /// Events are handled only while the fight is active. After UnlockDoors clears isActive,
    /// further deaths and unlocks are ignored.
    /// </summary>
    public override void OnMMEvent(MMGameEvent gameEvent)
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
                    TilemapManager.Instance.UnlockDoors(index);
                }

                break;
        }
    }

    /// <summary>
    /// One row per world, read at world - 1; the values are 1-based range ids that index
    /// rangeEnemyIndexList.
    /// </summary>
    int[][] rangeEnemyIdList = new[]
    {
        //远程
        new[] { 2,4 },
        new[] { 1,2 },
        new[] { 3,5 },
        new[] { 1,2,4 },
        new[] { 1,3,5 },
    };

    /// <summary>
    /// One row per range id, read at id - 1. The four values are 1-based enemy ids for tiers 0 to
    /// 3.
    /// </summary>
    int[][] rangeEnemyIndexList = new[]
    {
        new[] { 1,10,11,12 },
        new[] { 3,17,18,19 },
        new[] { 8,20,21,22 },
        new[] { 14,23,24,25 },
        new[] { 16,26,27,28 },
    };
    
    
    /// <summary>
    /// One row per level, read at level - 1, holding three cumulative thresholds out of 100; a roll
    /// above the third gives tier 3. In the first four rows the third value is 100, so tier 3 never
    /// occurs there, and in level 1 tier 2 cannot occur either.
    /// </summary>
    int[][] rangeEnemyRatioList = new[]
    {
        new[] { 92,100,100 },
        new[] { 88,96,100 },
        
        new[] { 84,96,100 },
        new[] { 80,92,100 },
        new[] { 76,88,96 },
        new[] { 72,88,96 },
        new[] { 68,84,96 },
        new[] { 64,80,92 },
        new[] { 60,80,92 },
        new[] { 56,76,92 },     
        new[] { 52,72,88 },     
        new[] { 48,72,88 },   
        new[] { 44,68,88 }, 
        new[] { 40,64,84 },
        new[] { 36,64,84 },
    };

    /// <summary>
    /// Melee ids per world. Every row holds at least two ids, which the re-roll loops need.
    /// </summary>
    int[][] meleeEnemyIdList = new[]
    {
        //近战
        new[] { 2, 13},
        new[] { 2, 9,15},
        new[] { 5, 7},
        new[] { 2, 13,15 },
        new[] { 5, 7,9,13 },
    };
    
    /// <summary>
    /// Mage ids per world; rows with one id always yield the same mage.
    /// </summary>
    int[][] mageEnemyIdList = new[]
    {
        
        //魔法师
        new[] { 4 },
        new[] { 4 },
        new[] { 6 },
        new[] { 4,6 },
        new[] { 4,6 },
        
    };


}
