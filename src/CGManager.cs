/*
 * Plays a sequence of cutscene clips held as this object's children, showing one child at a time.
 * After the last clip it saves that the cutscene was seen and loads the guide scene.
 */
using UnityEngine;
using MoreMountains.Tools;

/// <summary>
/// CGManager 
/// </summary>
public class CGManager : SingletonMonoBehaviour<CGManager>
{
    /// <summary>
    /// Index of the child clip now shown; it starts from whatever value the object carries when
    /// Start runs.
    /// </summary>
    [MMReadOnly]
    public int cgIndex;

    private void Start()
    {       
        transform.GetChild(cgIndex).gameObject.SetActive(true);
    }

    public void PlayNextClip()
    {
        // 如果是最后一个动画,保存CG已播放状态,切换引导场景
        if (cgIndex == transform.childCount - 1)
        {
            ES3.Save<bool>("CG", true);
            Singleton<LoadingManager>.Get().LoadLoadingScene("scene_guide");
        }
        else
        {
            // Hide the current clip before showing the next, so only one child is active at a
            // time.
            transform.GetChild(cgIndex).gameObject.SetActive(false);
            cgIndex += 1;
            transform.GetChild(cgIndex).gameObject.SetActive(true);
        }
    }
}
