/*
 * Reusable confirm dialog. UpdateUI fills the title, content and optional icon texts, shows a
 * native ad and blocks game input until cancel or confirm closes it. Confirm runs the caller's
 * callback after closing, and DestroyEvent closes the ad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SubView : BaseView
{
    Text title;
    Text content;
    Text times;
    Text value;
    Image icon;
    Button cancelbtn;
    Button confirmbtn;

    void Awake()
    {
        title = GetChildComponent<Text>("title", true);
        content = GetChildComponent<Text>("content", true);
        value = GetChildComponent<Text>("icon/space/value", false);
        times = GetChildComponent<Text>("icon/times", false);
        icon = GetChildComponent<Image>("icon", true);
        cancelbtn = GetChildComponent<Button>("btns/cancelbtn", false);
        // Cancel unblocks input and closes without running any callback.
        cancelbtn.onClick.AddListener(() => {
            MoreMountains.TopDownEngine.InputManager.InputBlock = false;
            Destroy();
        });
        confirmbtn = GetChildComponent<Button>("btns/confirmbtn", false);
    }

    //UI配置
    //逻辑配置
    public void UpdateUI(string title, string content, string times, string value, bool needIcon, bool needCancel, bool needSelectScene, Action onConfirm)
    {
        AdManager.Get().PlayNativeExpress1(null);

        MoreMountains.TopDownEngine.InputManager.InputBlock = true;

        this.title.text = title;
        this.content.text = content;
        // The content text sits higher, at y -108, when the icon is shown, and at y -140 without
        // it.
        this.content.transform.localPosition = needIcon ? new Vector3(565, -108, 0) : new Vector3(565, -140, 0);
        this.times.text = times;
        this.value.text = value;
        icon.gameObject.SetActive(needIcon);
        cancelbtn.gameObject.SetActive(needCancel);

        // Old listeners are cleared so a repeated UpdateUI call on the same dialog runs only the
        // newest callback.
        confirmbtn.onClick.RemoveAllListeners();
        confirmbtn.onClick.AddListener(() => {
            MoreMountains.TopDownEngine.InputManager.InputBlock = false;
            Destroy();
            // The callback runs after input is unblocked and the dialog is closed; a null callback
            // is skipped.
            onConfirm?.Invoke();
        });
    }

    protected override void DestroyEvent(bool isPushInPool = true)
    {
        base.DestroyEvent(isPushInPool);

        AdManager.Get().CloseNativeExpress();
    }
}
