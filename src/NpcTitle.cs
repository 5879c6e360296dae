/*
 * Shows an NPC's title when the first player comes within range, and hides it when the player
 * leaves. The range is 15 in scene_game and 5 in other scenes. Each frame it checks the player
 * distance and changes the title only when its state flips, so the title tween restarts once per
 * approach. An optional second child, the talk bubble, is switched on once after a random delay.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

/// <summary>
/// Npc标题
/// </summary>
public class NpcTitle : MonoBehaviour
{
    private DOTweenAnimation title;
    private DOTweenAnimation talk;

    private float distance;
    private void Awake()
    {
        // The first child must exist and carry a DOTweenAnimation; the second child is optional.
        title = transform.GetChild(0).GetComponent<DOTweenAnimation>();
        if (transform.childCount > 1)
        {
            talk = transform.GetChild(1).GetComponent<DOTweenAnimation>();
        }

        // 根据不同场景，交互距离不同（游戏场景15f，其他5f）
        distance = Singleton<LoadingManager>.Get().curSceneName.Equals("scene_game") ? 15f : 5f;

        // The integer Range overload excludes the upper bound, so the delay is a whole number from
        // 0 to 8 seconds.
        Invoke("StartTalking", UnityEngine.Random.Range(0, 9));
    }

    // Update is called once per frame
    void Update()
    {
        // In scene_game the player comes from LevelManager; in other scenes it comes from
        // ColonyManager.
        if (Singleton<LoadingManager>.Get().curSceneName.Equals("scene_game"))
        {
            // 在一定距离内显示标题
            if (Vector3.Distance(LevelManager.Instance.Players[0].transform.position, transform.position) <= distance)
            {
                if (!title.gameObject.activeSelf)
                {
                    title.gameObject.SetActive(true);
                    // Restarting the tween only when the title turns on plays its animation once
                    // each time the player comes in range.
                    title.DORestart();
                }
            }
            else
            {
                // 隐藏标题
                if (title.gameObject.activeSelf)
                {
                    title.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Does nothing until ColonyManager has at least one player.
            if (ColonyManager.Instance.Players.Count > 0)
            {
                // 在一定距离内显示标题
                if (Vector3.Distance(ColonyManager.Instance.Players[0].transform.position, transform.position) <= distance)
                {
                    if (!title.gameObject.activeSelf)
                    {
                        title.gameObject.SetActive(true);
                        title.DORestart();
                    }
                }
                else
                {
                    // 隐藏标题
                    if (title.gameObject.activeSelf)
                    {
                        title.gameObject.SetActive(false);
                    }
                }
            }
        }

       
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed call.
    /// </summary>
    private void StartTalking()
    {
        if (talk)
        {
            talk.gameObject.SetActive(true);
        }
    }
}
