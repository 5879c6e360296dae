/*
 * Lets the player activate each of two artifacts, numbered 71 and 72, in one of two ways: by
 * paying a flat 1200 space essence, or by watching a reward video at most once per day of year.
 * OnInit loads the balance, levels, activation flags and the day each ad was last used from ES3,
 * then sets which buttons, masks and markers show. The buy and ad handlers set the flag, save it
 * and redraw the same controls for their artifact. Only paid activation changes the balance and
 * broadcasts UpdateCoin.
 */
using System;
using DG.Tweening;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class TemporaryArtifactView : BaseView
{
    private Text coin;
    private Button backbtn;
    private Text artifact71lv;
    private Text artifact71current;
    private Button artifact71btn;
    private Text artifact71price;
    private Button artifact71adbtn;
    private GameObject artifact71redpoint;
    private GameObject artifact71admask;
    private GameObject artifact71actived;
    private Text artifact72lv;
    private Text artifact72current;
    private Button artifact72btn;
    private Button artifact72adbtn;
    private GameObject artifact72redpoint;
    private GameObject artifact72admask;
    private Text artifact72price;
    private GameObject artifact72actived;
    private int spaceEssence;
    private int artifact71Lv;
    /// <summary>
    /// Day of year on which the artifact 71 reward video was last watched. It is compared with
    /// DateTime.Now.DayOfYear to allow one ad per day.
    /// </summary>
    private int artifact71Ad;
    /// <summary>
    /// Once true, both the buy and the ad handler for artifact 71 return early.
    /// </summary>
    private bool artifact71Actived;
    private int artifact72Lv;
    private int artifact72Ad;
    private bool artifact72Actived;
    /// <summary>
    /// Flat activation price for either artifact, regardless of level.
    /// </summary>
    private int artifactActivePrice = 1200;
    
    private void Awake()
    {
        coin = GetChildComponent<Text>("top/coin/coinvalue", false);
        backbtn = GetChildComponent<Button>("top/backbtn", false);
        backbtn.onClick.AddListener(() =>
        {
            Destroy();
        });

        // These labels only display the level that TemporaryArtifactUpgradeView saves. This view
        // never changes it.
        artifact71lv = GetChildComponent<Text>("bottom/artifact71/text/lv", false);
        artifact71current = GetChildComponent<Text>("bottom/artifact71/text/current", false);
        artifact71btn = GetChildComponent<Button>("bottom/artifact71/buybtn", false);
        artifact71btn.onClick.AddListener(() =>
        {
            ActiveArtifact71();
        });
        artifact71price = GetChildComponent<Text>("value", artifact71btn.gameObject);
        artifact71adbtn = GetChildComponent<Button>("bottom/artifact71/adbtn", false);
        artifact71adbtn.onClick.AddListener(() =>
        {
            AdActiveArtifact71();
        });
        // The red point is a child of the ad button, so it is hidden along with that button.
        artifact71redpoint = GetChild("redpoint", artifact71adbtn.gameObject);
        artifact71admask = GetChild("bottom/artifact71/admask", false);
        artifact71actived = GetChild("bottom/artifact71/actived", false);
        
        artifact72lv = GetChildComponent<Text>("bottom/artifact72/text/lv", false);
        artifact72current = GetChildComponent<Text>("bottom/artifact72/text/current", false);
        artifact72btn = GetChildComponent<Button>("bottom/artifact72/buybtn", false);
        artifact72btn.onClick.AddListener(() =>
        {
            ActiveArtifact72();
        });
        artifact72price = GetChildComponent<Text>("value", artifact72btn.gameObject);
        artifact72adbtn = GetChildComponent<Button>("bottom/artifact72/adbtn", false);
        artifact72adbtn.onClick.AddListener(() =>
        {
            AdActiveArtifact72();
        });
        artifact72redpoint = GetChild("redpoint", artifact72adbtn.gameObject);
        artifact72admask = GetChild("bottom/artifact72/admask", false);
        artifact72actived = GetChild("bottom/artifact72/actived", false);
        
        doTweenId = "temporaryartifact";
    }
    
    protected override void OnInit()
    {
        spaceEssence = ES3.Load<int>("SpaceEssence");
        artifact71Lv = ES3.Load<int>("TemporaryArtifact71Lv");
        artifact71Ad = ES3.Load<int>("TemporaryArtifact71Ad");
        // The activation flag is loaded separately from the level, so an artifact can have a level
        // without being active.
        artifact71Actived = ES3.Load<bool>("TemporaryArtifact71Actived");
        artifact72Lv = ES3.Load<int>("TemporaryArtifact72Lv");
        artifact72Ad = ES3.Load<int>("TemporaryArtifact72Ad");
        artifact72Actived = ES3.Load<bool>("TemporaryArtifact72Actived");

        coin.text = spaceEssence.ToString();
        artifact71lv.text = "Lv."+artifact71Lv;
        // The level is shown as the current count.
        artifact71current.text = string.Format("当前{0}颗电球",artifact71Lv);
        
        artifact71btn.gameObject.SetActive(!artifact71Actived);
        // Only the colour of the price text is set here, judged against the flat 1200.
        artifact71price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        artifact71adbtn.gameObject.SetActive(!artifact71Actived);
        // The red point shows whenever the ad has not been used today. For example, last used on
        // day 40 with today being day 41.
        artifact71redpoint.gameObject.SetActive(artifact71Ad != DateTime.Now.DayOfYear);
        // The ad mask shows only while the artifact is inactive and today's ad is already spent.
        // Paid activation is then the only route.
        artifact71admask.SetActive(!artifact71Actived && artifact71Ad == DateTime.Now.DayOfYear);
        artifact71actived.SetActive(artifact71Actived);
        
        artifact72lv.text = "Lv."+artifact72Lv;
        artifact72current.text = string.Format("当前{0}面护盾",artifact72Lv);
        artifact72btn.gameObject.SetActive(!artifact72Actived);
        artifact72price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        artifact72adbtn.gameObject.SetActive(!artifact72Actived);
        artifact72redpoint.gameObject.SetActive(artifact72Ad != DateTime.Now.DayOfYear);
        artifact72admask.SetActive(!artifact72Actived && artifact72Ad == DateTime.Now.DayOfYear);
        artifact72actived.SetActive(artifact72Actived);
    }

    /// <summary>
    /// The click sound plays first. The method does nothing if the artifact is already active or
    /// the balance is below 1200.
    /// </summary>
    public void ActiveArtifact71()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        if (artifact71Actived)
        {
            return;
        }

        if (spaceEssence >= artifactActivePrice)
        {
            // For example, 2000 essence becomes 800, which is below the 1200 price.
            spaceEssence -= artifactActivePrice;
            ES3.Save<int>("SpaceEssence", spaceEssence);
            artifact71Actived = true;
            // The balance is saved before the flag.
            ES3.Save<bool>("TemporaryArtifact71Actived", artifact71Actived);
            
            coin.text = spaceEssence.ToString();
            // Hides both activation buttons and shows the activated marker.
            artifact71btn.gameObject.SetActive(!artifact71Actived);
            artifact71price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            artifact71adbtn.gameObject.SetActive(!artifact71Actived);
            artifact71redpoint.gameObject.SetActive(artifact71Ad != DateTime.Now.DayOfYear);
            artifact71admask.SetActive(!artifact71Actived && artifact71Ad == DateTime.Now.DayOfYear);
            artifact71actived.SetActive(artifact71Actived);

            // Tells listeners the new balance, since essence was spent.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[]{spaceEssence});
        }
    }

    /// <summary>
    /// Returns when the artifact is already active or today's ad has been used. Otherwise it asks
    /// AdManager for a reward video and makes every change inside the callback, so nothing is saved
    /// unless that callback runs.
    /// </summary>
    public void AdActiveArtifact71()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        if (artifact71Actived)
        {
            return;
        }
        
        if (artifact71Ad == DateTime.Now.DayOfYear)
        {
            return;
        }
        
        AdManager.Get().PlayRewardVideo(()=>
        {
             // Storing today's day of year makes a second ad attempt on the same day return early.
             artifact71Ad = DateTime.Now.DayOfYear;
             ES3.Save<int>("TemporaryArtifact71Ad", artifact71Ad);
             artifact71Actived = true;
             ES3.Save<bool>("TemporaryArtifact71Actived", artifact71Actived);
            
             artifact71btn.gameObject.SetActive(!artifact71Actived);
             // The balance is unchanged, so neither the coin text nor UpdateCoin is touched.
             artifact71price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
             artifact71adbtn.gameObject.SetActive(!artifact71Actived);
             artifact71redpoint.gameObject.SetActive(artifact71Ad != DateTime.Now.DayOfYear);
             artifact71admask.SetActive(!artifact71Actived && artifact71Ad == DateTime.Now.DayOfYear);
             artifact71actived.SetActive(artifact71Actived);
        });
    }

    /// <summary>
    /// Same as ActiveArtifact71 for artifact 72, using the TemporaryArtifact72 keys and the same
    /// 1200 price.
    /// </summary>
    public void ActiveArtifact72()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        if (artifact72Actived)
        {
            return;
        }

        if (spaceEssence >= artifactActivePrice)
        {
            // Deducts 1200 and saves the balance before the flag.
            spaceEssence -= artifactActivePrice;
            ES3.Save<int>("SpaceEssence", spaceEssence);
            artifact72Actived = true;
            ES3.Save<bool>("TemporaryArtifact72Actived", artifact72Actived);
            
            coin.text = spaceEssence.ToString();
            artifact72btn.gameObject.SetActive(!artifact72Actived);
            artifact72price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            artifact72adbtn.gameObject.SetActive(!artifact72Actived);
            artifact72redpoint.gameObject.SetActive(artifact72Ad != DateTime.Now.DayOfYear);
            artifact72admask.SetActive(!artifact72Actived && artifact72Ad == DateTime.Now.DayOfYear);
            artifact72actived.SetActive(artifact72Actived);
            
            // Broadcasts the reduced balance as the single argument.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[]{spaceEssence});
        }
    }
    
    /// <summary>
    /// Same as AdActiveArtifact71 for artifact 72.
    /// </summary>
    public void AdActiveArtifact72()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        if (artifact72Actived)
        {
            return;
        }
        
        // One ad activation per day of year for this artifact.
        if (artifact72Ad == DateTime.Now.DayOfYear)
        {
            return;
        }
        
        AdManager.Get().PlayRewardVideo(()=>
        {
            // All saving happens inside the reward callback.
            artifact72Ad = DateTime.Now.DayOfYear;
            ES3.Save<int>("TemporaryArtifact72Ad", artifact72Ad);
            artifact72Actived = true;
            ES3.Save<bool>("TemporaryArtifact72Actived", artifact72Actived);
            
            // Hides both buttons once active. The red point and mask follow the same day-of-year
            // rules as OnInit.
            artifact72btn.gameObject.SetActive(!artifact72Actived);
            artifact72price.color = spaceEssence >= artifactActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            artifact72adbtn.gameObject.SetActive(!artifact72Actived);
            artifact72redpoint.gameObject.SetActive(artifact72Ad != DateTime.Now.DayOfYear);
            artifact72admask.SetActive(!artifact72Actived && artifact72Ad == DateTime.Now.DayOfYear);
            // The activated marker now shows until the saved flag is cleared.
            artifact72actived.SetActive(artifact72Actived);
        });
    }
}
