/*
 * Forwards ad and app requests from Unity to methods on the current Android activity, which is
 * fetched once in Awake. Each Play call overwrites one shared callback slot, and the public
 * OnAdPlayed runs whichever callback was stored last. A banner loop coroutine replays the banner
 * at a fixed interval, and the back or Escape key calls the activity's quit method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    private System.Action onAdPlayed;


    private float bannerCd;
    private Coroutine bannerRoutine;
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
        // Every later jo.Call depends on this lookup, so no ad method may run before Awake has
        // completed.
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        SetAccount();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }
    }
    public void PlayRewardVideo(System.Action onAdPlayed = null)
    {
        // Only one callback is held, so starting another ad before this one reports back replaces
        // it.
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayRewardVideo");
    }
    public void PlayInterstitial(System.Action onAdPlayed = null)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayInterstitial1");
    }
    public void PlayNativeExpress1(System.Action onAdPlayed = null)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayNativeExpress1");
    }
    public void PlayNativeExpress2(System.Action onAdPlayed = null)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayNativeExpress2");
    }
    public void PlayNativeExpress3(System.Action onAdPlayed = null)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayNativeExpress3");
    }
    public void CloseNativeExpress()
    {
        jo.Call("CloseNativeExpress");
    }
    public void LoopPlayBanner(string cd)
    {
        // The interval is in seconds, since it goes to WaitForSeconds. A string that fails to
        // parse throws here, before the old loop is stopped, so that loop keeps running.
        bannerCd = float.Parse(cd);
        if (bannerRoutine != null)
        {
            StopCoroutine(bannerRoutine);
        }
        bannerRoutine = StartCoroutine(LoopPlayBanner());
    }
    public void PlayBanner(System.Action onAdPlayed = null)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("CloseBanner");
        jo.Call("PlayBanner");
    }
    public void CloseBanner()
    {
        jo.Call("CloseBanner");
        if (bannerRoutine != null)
        {
            StopCoroutine(bannerRoutine);
            bannerRoutine = null;
        }
    }
    public IEnumerator LoopPlayBanner()
    {
        // PlayBanner with no argument clears the stored callback, so starting the loop drops any
        // callback left by an earlier ad.
        PlayBanner();
        while (true)
        {
            yield return new WaitForSeconds(bannerCd);
            PlayBanner();
        }
    }
    public void OnAdPlayed()
    {
        if (onAdPlayed != null)
        {
            onAdPlayed();
        }
    }
    public void Quit()
    {
        jo.Call("Quit");
    }

    //---------------------------- 数据统计 -------------------------------------
    //设置账号 在游戏开始时调用此接口
    public void SetAccount()
    {
    }
    //通关
    public void Completed(string lv)
    {
    }
}
