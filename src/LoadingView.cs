/*
 * Shows a loading bar while the next scene loads in the background, holding back activation until
 * the bar is full. It then activates the scene, closes itself and the native ad, and sends the
 * guide-trigger notification.
 */
using GameLovers.UiService;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : BaseView
{
    #region Component
    private Slider loadingslider;
    #endregion
    
    #region UIViewComponent's Method
    private void Awake()
    {
        loadingslider = this.GetChildComponent<Slider>("loadingslider");
    }
    #endregion
    
    #region Member
    private bool isLoading = true;
    private float progress = 0;
    private AsyncOperation async;
    #endregion

    #region Method
    private void Update()
    {
        if (isLoading)
        {
            if (progress >= 1)
            {
                isLoading = false;
                Destroy(false);
                async.allowSceneActivation = true;
                async = null;
                Singleton<UINotify>.Get().SendNotification(UIEvent.OnGuideTriggerEnter);
                SingletonMonoBehaviour<AdManager>.Get().CloseNativeExpress();
                return;
            }

            // The load starts on the first Update with activation held back, so the scene cannot
            // switch before the bar completes.
            if (async == null)
            {
                async = Singleton<LoadingManager>.Get().LoadNextScene();
                async.allowSceneActivation = false;
                SingletonMonoBehaviour<AdManager>.Get().PlayNativeExpress3(null);
            }

            // The bar moves at a quarter of real time until the load reports 0.9 and the bar has
            // reached 0.8, then at full rate. It therefore takes at least 3.2 seconds to reach 0.8
            // and 0.2 seconds more to finish.
            if (async.progress >= 0.9f && progress >= 0.8f)
            {
                progress += Time.deltaTime;
            }
            else
            {
                progress += Time.deltaTime / 4;
            }

            loadingslider.value = progress;
        }
    }
    #endregion
}
