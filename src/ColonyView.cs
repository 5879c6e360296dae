/*
 * An in-colony HUD showing the SpaceEssence balance, a dash button with a cooldown mask, a pickup
 * button that raises a Talking game event, and a tutorial guide. ViewBind registers
 * ColonyViewAction with the UI manager. Guide progress is kept in guidexIndex, loaded from ES3
 * GuideIndex on each init. OnGuideTriggerEnter opens guide panels, and Next advances them, saving
 * 12 once the last panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

public class ColonyView : BaseView
{
    private Text coin;

    private Button dodgebtn;
    private Image dodgebtnMask;
    private GameObject dodgebtnIcon;

    private Button pickupbtn;

    private Transform guide;
    private Button guide1btn;
    private Button guide2btn;
    private Button guide4btn;

    private int guidexIndex;

    private void Awake()
    {
        coin = GetChildComponent<Text>("topright/coin/coinvalue");
        // Shows the saved balance right away; UpdateCoin replaces it later.
        coin.text = ES3.Load<int>("SpaceEssence").ToString();

        dodgebtn = GetChildComponent<Button>("bottomright/dodge");
        dodgebtn.onClick.AddListener(delegate
        {
            // Forwards the click to the InputManager as a dash press.
            MMSingleton<InputManager>.Instance.DashButtonDown();
        });
        dodgebtnMask = GetChildComponent<Image>("dodgemask", dodgebtn.gameObject, true);
        dodgebtnIcon = GetChild("dodgeicon_enable", dodgebtn.gameObject, true);

        pickupbtn = GetChildComponent<Button>("bottomright/pickup");
        pickupbtn.onClick.AddListener(delegate
        {
            Talking();
        });
        // Hidden until UpdatePickUpButton(true) is called.
        pickupbtn.gameObject.SetActive(false);

        // Guide children are addressed by position; panels 0 to 3 are shown and hidden in sequence
        // by Next and OnGuideTriggerEnter.
        guide = GetChild("guide", true).transform;
        guide1btn = GetChildComponent<Button>("guide/1/btnnext");
        guide1btn.onClick.AddListener(delegate
        {
            Next();
        });

        guide2btn = GetChildComponent<Button>("guide/2/btnnext");
        guide2btn.onClick.AddListener(delegate
        {
            Next();
        });

        guide4btn = GetChildComponent<Button>("guide/4/btnnext");
        guide4btn.onClick.AddListener(delegate
        {
            Next();
        });
    }

    protected override void ViewBind()
    {
        base.ViewBind();

        RegisterAction(typeof(ColonyViewAction).Name);
    }

    protected override void OnInit()
    {
        base.OnInit();

        guidexIndex = ES3.Load<int>("GuideIndex");
    }

    public void UpdateCoin(int spaceEssence)
    {
        coin.text = spaceEssence.ToString();
    }

    /// <summary>
    /// Disables the button and empties the mask until UpdateDashMask reports a value of 1 or more.
    /// </summary>
    public void DashStart()
    {
        dodgebtn.interactable = false;
        dodgebtnMask.fillAmount = 0;
        dodgebtnIcon.SetActive(false);
    }

    /// <summary>
    /// value is a fill fraction: 0.5 shows half the mask, and 1 or more re-enables the button and
    /// shows the icon.
    /// </summary>
    public void UpdateDashMask(float value)
    {
        dodgebtnMask.fillAmount = value;

        if (value >= 1)
        {
            dodgebtn.interactable = true;
            dodgebtnIcon.SetActive(true);
        }
    }

    public void UpdatePickUpButton(bool active)
    {
        pickupbtn.gameObject.SetActive(active);
    }

    private void Talking()
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);

        MMGameEvent.Trigger("Talking");
    }

    /// <summary>
    /// At index 9, panel 0 switches to panel 1. At 10, panel 1 switches to 2 and the camera moves.
    /// At 11, panel 3 closes, input is unblocked, camera following resumes and 12 is saved.
    /// </summary>
    private void Next()
    {
        switch (guidexIndex)
        {
            case 9:
                guide.GetChild(0).gameObject.SetActive(false);
                guide.GetChild(1).gameObject.SetActive(true);
                break;
            case 10:
                guide.GetChild(1).gameObject.SetActive(false);
                guide.GetChild(2).gameObject.SetActive(true);
                MMCameraEvent.Trigger(MMCameraEventTypes.CameraMove);
                break;
            case 11:
                guide.GetChild(3).gameObject.SetActive(false);
                InputManager.InputBlock = false;

                MMCameraEvent.Trigger(MMCameraEventTypes.StartFollowing);
                ES3.Save("GuideIndex", 12);
                break;
        }

        // Incremented even when no case matched.
        guidexIndex++;
    }

    /// <summary>
    /// At index 9, panel 0 opens and input is blocked; at 11, panel 2 swaps for panel 3. The full
    /// sequence is trigger at 9, Next to 10, Next to 11, trigger at 11, then Next saves 12.
    /// </summary>
    public void OnGuideTriggerEnter()
    {
        switch (guidexIndex)
        {
            case 9:
                guide.GetChild(0).gameObject.SetActive(true);
                InputManager.InputBlock = true;
                break;
            case 11:
                guide.GetChild(2).gameObject.SetActive(false);
                guide.GetChild(3).gameObject.SetActive(true);
                break;
        }
    }
}
