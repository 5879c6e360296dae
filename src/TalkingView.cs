/*
 * Shows one line of an NPC's dialogue with portrait and name, and closes when the next button is
 * clicked. UpdateTalking fills the view from NpcData, sends HideView and plays a native ad.
 * DestroyEvent sends ShowView and closes that ad.
 */
using DG.Tweening;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class TalkingView : BaseView
{
    private Button nextbtn;
    private Image head;
    private Text npcname;
    private Text content;

    private void Awake()
    {
        nextbtn = GetChildComponent<Button>("btnnext");
        nextbtn.onClick.AddListener(()=> 
        {
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Dialog);
            Destroy();
        });

        head = GetChildComponent<Image>("headmask/head", false);
        npcname = GetChildComponent<Text>("name");
        content = GetChildComponent<Text>("text");
        
        doTweenId = "talking";
    }

    /// <summary>
    /// contentIndex must be a valid index into data.TalkingContent.
    /// </summary>
    public void UpdateTalking(NpcData data, int contentIndex)
    {
        head.sprite = data.Icon;
        // Resizes the image to the new sprite's own pixel size, so portraits of different sizes
        // fit.
        head.SetNativeSize();
        npcname.text = data.Name;
        content.text = data.TalkingContent[contentIndex];
        
        Singleton<UINotify>.Get().SendNotification(UIEvent.HideView);
        AdManager.Get().PlayNativeExpress2();
    }

    protected override void DestroyEvent(bool isPushInPool = true)
    {
        base.DestroyEvent(isPushInPool);
        // Pairs with the HideView and native ad in UpdateTalking and runs after the base teardown.
        Singleton<UINotify>.Get().SendNotification(UIEvent.ShowView);
        AdManager.Get().CloseNativeExpress();
    }
}
