/*
 * The start button plays a sound, closes the logo view and loads a scene chosen from save data.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class LogoView : BaseView
{
    #region Component
    private Button startbtn;
    #endregion
    
    #region UIViewComponent's Method
    private void Awake()
    {
        startbtn = this.GetChildComponent<Button>("start/startbtn");
        startbtn.onClick.AddListener(() =>
        {
            StartGame();
        });
    }
    #endregion
    
    #region Method
    // 游戏开始
    private void StartGame()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Start);
        Destroy(false);
        // Without the saved CG flag the cutscene scene loads. With it, a saved guide step of 0
        // leads to the guide level and any other step to the colony.
        Singleton<LoadingManager>.Get().LoadLoadingScene(ES3.Load<bool>("CG")
            ? ES3.Load<int>("GuideIndex") == 0 ? "scene_guide" : "scene_colony"
            : "scene_cg");
    }
    #endregion
}
