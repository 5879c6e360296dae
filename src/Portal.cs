/*
 * Portal trigger that either starts a fresh run after wiping saves, or moves to the next area, or
 * shows the victory view at the final level.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class Portal : ButtonActivated
{
    public bool NeedResetGameData;

    protected override void TriggerEnter(GameObject collider)
    {
        // Returns early when ButtonActivated's conditions reject the collider, so nothing below
        // runs for it.
        if (!CheckConditions(collider))
            return;

        // Both flags take the same value, so a resetting portal marks a new game and also requests
        // coin initialisation.
        GameManager.NewGame = NeedResetGameData;//新游戏
        GameManager.InitCoin = NeedResetGameData;//初始化金币

        if (GameManager.NewGame)
        {
            // Saves are wiped as soon as the portal is entered, before the player confirms the
            // dialog.
            GameManager.Instance.ResetAllSaves();//清空游戏进度
            SubView view = (SubView)Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_SubView);
            // The confirm callback saves, closes the view, sets IsGaming and then loads
            // scene_game.
            view.UpdateUI("开始挑战", "因坠落导致传送门故障，导致传送门会把你传送到星球的随机区域开始挑战。", null, null, false, true, true, delegate ()
            {
                MMGameEvent.Trigger("Save");
                Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
                GameManager.IsGaming = true;
                Singleton<LoadingManager>.Get().LoadLoadingScene("scene_game");
            });
        }
        else
        {
            // At a total level of exactly 15, the victory view opens and no scene is loaded.
            if (TilemapManager.Instance.CurrentTotalLevel == 15)
            {
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Victory);
            }
            else
            {
                SubView view = (SubView)Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_SubView);
                view.UpdateUI("进入传送门", "准备好，开始清理下一区域！", null, null, false, true, false, delegate ()
                {
                    // The counter is cleared before the "Save" event is triggered, so the zero is
                    // stored along with everything else.
                    GameManager.Instance.ArtifactRewardCounter = 0;
                    MMGameEvent.Trigger("Save");
                    Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
                    GameManager.IsGaming = true;
                    Singleton<LoadingManager>.Get().LoadLoadingScene("scene_game");
                });
            }
        }
    }
}
