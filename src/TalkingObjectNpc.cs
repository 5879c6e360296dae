/*
 * Chooses what an NPC interaction opens by its data ID. ID "1" offers an ad reward, several IDs
 * open shop or upgrade views, and any other ID shows the next line of dialogue, cycling back to
 * the first.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;

public class TalkingObjectNpc : TalkingObject
{
    public NpcData data;

    /// <summary>
    /// Which talking entry is shown next; it persists between conversations with this NPC.
    /// </summary>
    private int index;  // 不同对话内容下标

    protected override void Talking()
    {
        switch (data.ID)
        {
            // Opens the ad offer, showing the daily limit, the views left and the reward amount;
            // its confirm callback grants the reward.
            case "1":
                (Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_SubView) as SubView).UpdateUI(
                    "看广告免费得绿钻",
                    string.Format("\n每日限看{0}次，完整看完广告后，得绿钻          。", GameConstants.Free_SpaceEssence_Times),
                    string.Format("{0}/{1}", GameManager.Instance.FreeSpaceEssenceTimes, GameConstants.Free_SpaceEssence_Times),
                    string.Format("{0}", GameConstants.Free_SpaceEssence),
                    true, true, false,
                    () =>
                    {
                        // Plays the video only while views remain; at zero the confirm does
                        // nothing.
                        if (GameManager.Instance.FreeSpaceEssenceTimes > 0)
                        {
                            SingletonMonoBehaviour<AdManager>.Get().PlayRewardVideo(() =>
                            {
                                // 初始化获得绿钻
                                int curSpaceEssence = ES3.Load<int>("SpaceEssence");
                                // Reads the saved balance and adds the reward when the video
                                // finishes; with 1200 saved the new value is 1700.
                                ES3.Save<int>("SpaceEssence", curSpaceEssence + GameConstants.Free_SpaceEssence);
                                // Sends the new total so the display updates.
                                Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, curSpaceEssence + GameConstants.Free_SpaceEssence);

                                // 减少可观看绿钻次数
                                GameManager.Instance.FreeSpaceEssenceTimes--;

                                // 保存免费绿钻观看次数
                                ES3.Save<int>("FreeSpaceEssenceTimes", GameManager.Instance.FreeSpaceEssenceTimes);
                            });
                        }
                    });
                break;
            case "2":  // 天穹升阶台
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_TemporaryWeaponUpgrade);
                break;
            case "4":  // 万象栖神龛
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_ExtraArtifact);
                break;
            case "8":  // 神器武库
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_TemporaryWeapon);
                break;
            case "9":  // 天穹升阶台
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_TemporaryArtifact);
                break;
            case "11":  // 通用升阶
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_TemporaryArtifactUpgrade);
                break;
            case "12":  // 属性强化
                Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_ExtraProperty);
                break;
            // Any other ID shows the dialogue entry at index, then moves to the next entry.
            default:
                (Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Talking) as TalkingView).UpdateTalking(data, index);
                index++;
                // Wraps back to 0 after the last entry; with 3 entries the order is 0, 1, 2, 0.
                if (index == data.TalkingContent.Length)
                {
                    index = 0;
                }
                break;
        }
    }
}
