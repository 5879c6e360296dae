/*
 * Plays an opening text tween, then a video, and closes itself when the video ends or skip is
 * pressed. Every close goes through the overridden Destroy, which opens the logo view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class OpeningView : BaseView
{
    #region Component
    // 开场动画
    private DOTweenAnimation text;
    private GameObject rt;
    private VideoPlayer video;
    private Button skip;
    #endregion

    #region UIViewComponent's Method

    private void Awake()
    {
        text = this.GetChildComponent<DOTweenAnimation>("text");
        text.onComplete.AddListener(() =>
        {
            PlayOpenningVideo();
        });
        
        rt = GetChild("rt");
        video = rt.GetComponent<VideoPlayer>();
        
        skip = this.GetChildComponent<Button>("skip");
        skip.onClick.AddListener(() =>
        {
            Destroy(false);
        });
    }

    public override void Destroy(bool isPushInPool = true)
    {
        base.Destroy(isPushInPool);
        // Runs after base cleanup, so skipping and the video ending both lead to the logo view.
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Logo);
    }
    #endregion

    #region Method
    // 播放开场动画
    private void PlayOpenningVideo()
    {
        rt.SetActive(true);
        video.Play();
        // The end handler is added only once playback starts, so the video ending calls
        // Destroy(false) just like the skip button.
        video.loopPointReached += OnVideoEnd;
        skip.gameObject.SetActive(true);
    }

    private void OnVideoEnd(VideoPlayer video)
    {
        Destroy(false);
    }
    #endregion
}
