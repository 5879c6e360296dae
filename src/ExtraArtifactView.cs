/*
 * Shows a donation bar that fills from 0 to 200 and unlocks three artifact slots at 25, 100 and
 * 200. It is backed by three ES3 keys: the SpaceEssence balance, the progress value and the day of
 * year of the last ad. OnInit loads them and paints the bar, markers, frames and buttons. Donate
 * trades 2000 essence for 10 progress, and Ad grants 12 progress once per day of year after a
 * reward video. Both handlers save first and then repaint with the same rules as OnInit, so a
 * change to one refresh block needs the same change in the others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.TopDownEngine;

public class ExtraArtifactView : BaseView
{
    private Text coin;
    private Button backbtn;
    private Slider slider;
    private Transform sliderfg;
    /// <summary>
    /// Two frame images per artifact slot, filled from bottom/item1 to item3; the size 3 must match
    /// extraArtifactProgressPoint.
    /// </summary>
    private Image[] artifactFrame1 = new Image[3];
    private Image[] artifactFrame2 = new Image[3];
    /// <summary>
    /// Filled by GetComponentsInChildren, so order follows the hierarchy; the loops index
    /// progressText with progressImage's length, so there must be at least as many texts as images.
    /// </summary>
    private Image[] progressImage;
    private Text[] progressText;
    private Text donate;
    private Button donatebtn;
    private Text donatePrice;
    private Button adbtn;
    private GameObject redpoint;
    private GameObject admask;

    /// <summary>
    /// Cached copies of the saved values; the handlers change these and save them straight away.
    /// </summary>
    private int spaceEssence;
    private int extraArtifactProgress;
    /// <summary>
    /// Day of year of the last ad reward; comparing it with DateTime.Now.DayOfYear lets one ad
    /// through per calendar day.
    /// </summary>
    private int extraArtifactDonateAd;
    /// <summary>
    /// Kept as a float so progress / limit is float division; 50 / 200 gives 0.25.
    /// </summary>
    private float extraArtifactProgressLimit = 200;
    /// <summary>
    /// Bar width in local units; the knob x runs from -955 at empty to +955 at full.
    /// </summary>
    private float extraArtifactProgressWidth = 1910;
    /// <summary>
    /// Unlock thresholds for the three artifact frames, in item order.
    /// </summary>
    private int[] extraArtifactProgressPoint = new int[] { 25, 100, 200 };
    private int extraArtifactDonatePrice = 2000;


    private void Awake()
    {
        coin = GetChildComponent<Text>("top/coin/coinvalue");
        backbtn = GetChildComponent<Button>("top/backbtn");
        // Back only destroys the view; every change is already saved by the handlers.
        backbtn.onClick.AddListener(() => { Destroy(true); });

        slider = GetChildComponent<Slider>("bottom/slider");
        sliderfg = GetChild("bottom/sliderfg").transform;
        var progress = GetChild("bottom/progress");
        progressImage = progress.GetComponentsInChildren<Image>();
        progressText = progress.GetComponentsInChildren<Text>();

        donate = GetChildComponent<Text>("bottom/donate/num");
        for (int x = 0; x < artifactFrame1.Length; x++)
        {
            var item = GetChild("bottom/item" + (x + 1));
            // Frame lookups are relative to each item object.
            artifactFrame1[x] = GetChildComponent<Image>("frame1", item, false);
            artifactFrame2[x] = GetChildComponent<Image>("frame2", item, false);
        }

        donatebtn = GetChildComponent<Button>("bottom/donatebtn");
        donatebtn.onClick.AddListener(() => { Donate(); });
        donatePrice = GetChildComponent<Text>("value", donatebtn.gameObject, true);
        adbtn = GetChildComponent<Button>("bottom/adbtn");
        adbtn.onClick.AddListener(() => { Ad(); });
        redpoint = GetChild("redpoint", adbtn.gameObject, true);
        admask = GetChild("bottom/admask");

        doTweenId = "extraartifact";
    }

    protected override void OnInit()
    {
        spaceEssence = ES3.Load<int>("SpaceEssence");
        extraArtifactProgress = ES3.Load<int>("ExtraArtifactProgress");
        extraArtifactDonateAd = ES3.Load<int>("ExtraArtifactDonateAd");

        coin.text = spaceEssence.ToString();
        slider.value = extraArtifactProgress / extraArtifactProgressLimit;
        // A slider value of 0.25 puts sliderfg at -955 + 1910 × 0.25 = -477.5, with y fixed at
        // 150.
        sliderfg.localPosition = new Vector3(-extraArtifactProgressWidth / 2 + extraArtifactProgressWidth * slider.value, 150);
        for (int x = 0; x < progressImage.Length; x++)
        {
            // Marker x lights at x × 25, so marker 0 is lit at any non-negative progress and
            // marker 3 at 75.
            progressImage[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
            progressText[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
        }

        donate.text = extraArtifactProgress.ToString();
        for (int x = 0; x < artifactFrame1.Length; x++)
        {
            // Progress 100 lights the first two frames and leaves the third locked until 200.
            artifactFrame1[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
            artifactFrame2[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
        }

        // The donate and ad buttons hide once the bar reaches extraArtifactProgressLimit.
        donatebtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
        // The price colour only signals whether the balance covers the price; Donate checks the
        // balance again itself.
        donatePrice.color = spaceEssence >= extraArtifactDonatePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        adbtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
        // The red point shows while today's ad is unused; admask covers the ad area once it is
        // used and the bar isn't full.
        redpoint.gameObject.SetActive(extraArtifactDonateAd != DateTime.Now.DayOfYear);
        admask.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit&&extraArtifactDonateAd == DateTime.Now.DayOfYear);
    }

    private void Donate()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // This guard repeats the button hiding, so a full bar is never paid for.
        if (extraArtifactProgress >= extraArtifactProgressLimit)
            return;
        // With too little essence the click does nothing beyond the sound.
        if (spaceEssence >= extraArtifactDonatePrice)
        {
            spaceEssence -= extraArtifactDonatePrice;
            ES3.Save<int>("SpaceEssence", spaceEssence);
            // Clamp caps the bar; 195 + 10 gives 200, and the extra 5 are lost for the full 2000
            // price.
            extraArtifactProgress = (int)Mathf.Clamp(extraArtifactProgress + 10, 0, extraArtifactProgressLimit);
            ES3.Save<int>("ExtraArtifactProgress", extraArtifactProgress);

            coin.text = spaceEssence.ToString();
            slider.value = extraArtifactProgress / extraArtifactProgressLimit;
            sliderfg.localPosition = new Vector3(-extraArtifactProgressWidth / 2 + extraArtifactProgressWidth * slider.value, 150);
            for (int x = 0; x < progressImage.Length; x++)
            {
                progressImage[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
                progressText[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
            }

            donate.text = extraArtifactProgress.ToString();
            for (int x = 0; x < artifactFrame1.Length; x++)
            {
                artifactFrame1[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
                artifactFrame2[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
            }

            donatebtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
            donatePrice.color = spaceEssence >= extraArtifactDonatePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            adbtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
            admask.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit && extraArtifactDonateAd == DateTime.Now.DayOfYear);

            // Other views get the new balance through the UpdateCoin notification.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { spaceEssence });
        }
    }

    private void Ad()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        if (extraArtifactProgress >= extraArtifactProgressLimit)
            return;
        // Second guard: one ad reward per day of year.
        if (extraArtifactDonateAd == DateTime.Now.DayOfYear)
            return;

        AdManager.Get().PlayRewardVideo(() =>
        {
            // 190 + 12 clamps to 200, which hides both buttons in the repaint below.
            extraArtifactProgress = (int)Mathf.Clamp(extraArtifactProgress + 12, 0, extraArtifactProgressLimit);
            ES3.Save<int>("ExtraArtifactProgress", extraArtifactProgress);
            // The day is stamped only inside the callback, so an ad whose callback never runs
            // leaves the daily ad open.
            extraArtifactDonateAd = DateTime.Now.DayOfYear;
            ES3.Save<int>("ExtraArtifactDonateAd", extraArtifactDonateAd);

            slider.value = extraArtifactProgress / extraArtifactProgressLimit;
            sliderfg.localPosition = new Vector3(-extraArtifactProgressWidth / 2 + extraArtifactProgressWidth * slider.value, 150);
            for (int x = 0; x < progressImage.Length; x++)
            {
                progressImage[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
                progressText[x].color = extraArtifactProgress >= x * 25 ? UIConstants.Color_UI_ArtifactDonate_Text_Unlock : UIConstants.Color_UI_ArtifactDonate_Text_Lock;
            }

            donate.text = extraArtifactProgress.ToString();
            for (int x = 0; x < artifactFrame1.Length; x++)
            {
                artifactFrame1[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
                artifactFrame2[x].color = extraArtifactProgress >= extraArtifactProgressPoint[x] ? UIConstants.Color_UI_ArtifactDonate_Frame_Unlock : UIConstants.Color_UI_ArtifactDonate_Frame_Lock;
            }

            donatebtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
            adbtn.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit);
            // The repaint skips the coin text and price colour because the balance doesn't change
            // here.
            redpoint.gameObject.SetActive(extraArtifactDonateAd != DateTime.Now.DayOfYear);
            admask.gameObject.SetActive(extraArtifactProgress < extraArtifactProgressLimit && extraArtifactDonateAd == DateTime.Now.DayOfYear);
        });
    }


}
