/*
 * Lets the player spend space essence to raise the levels of two artifacts, numbered 71 and 72.
 * Artifact 71 is capped at 6 and artifact 72 at 4. OnInit reads the balance and both levels from
 * ES3, derives each upgrade price and fills both rows. Each upgrade button then checks the cap and
 * the balance, saves the new balance and level, recomputes the price and redraws only its own row.
 * Balance, levels and prices live in fields, so the upgrade methods depend on OnInit having run
 * first. A paid upgrade broadcasts UpdateCoin with the new balance.
 */
using DG.Tweening;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class TemporaryArtifactUpgradeView : BaseView
{
    private Text coin;
    private Button backbtn;
    
    private UIGrid artifact71grid;
    private Text artifact71current;
    private GameObject artifact71mark;
    private Text artifact71next;
    private Text artifact71info;
    private Button artifact71btn;
    private Text artifact71price;
    
    private UIGrid artifact72grid;
    private Text artifact72current;
    private GameObject artifact72mark;
    private Text artifact72next;
    private Text artifact72info;
    private Button artifact72btn;
    private Text artifact72price;
    
    private int spaceEssence;
    private int artifact71Lv;
    private int artifact72Lv;
    
    /// <summary>
    /// Base price of an upgrade at level 1. Each further level doubles it.
    /// </summary>
    private int artifactUpgradePrice = 600;
    
    private int artifact71UpgradePrice;
    private int artifact72UpgradePrice;

    private void Awake()
    {
        coin = GetChildComponent<Text>("top/coin/coinvalue", false);
        backbtn = GetChildComponent<Button>("top/backbtn", false);
        backbtn.onClick.AddListener(() =>
        {
            Destroy();
        });
        
        // The current, mark, next and info labels are children of the grid. Reposition is called
        // after mark and next are shown or hidden.
        artifact71grid = GetChildComponent<UIGrid>("bottom/artifact71/grid", false);
        artifact71current = GetChildComponent<Text>("current", artifact71grid.gameObject);
        artifact71mark = GetChild("mark", artifact71grid.gameObject);
        artifact71next = GetChildComponent<Text>("next", artifact71grid.gameObject);
        artifact71info = GetChildComponent<Text>("info", artifact71grid.gameObject);
        artifact71btn = GetChildComponent<Button>("bottom/artifact71/upgradebtn", false);
        artifact71btn.onClick.AddListener(() =>
        {
            UpgradeArtifact71();
        });
        artifact71price = GetChildComponent<Text>("value", artifact71btn.gameObject);
        
        artifact72grid = GetChildComponent<UIGrid>("bottom/artifact72/grid", false);
        artifact72current = GetChildComponent<Text>("current", artifact72grid.gameObject);
        artifact72mark = GetChild("mark", artifact72grid.gameObject);
        artifact72next = GetChildComponent<Text>("next", artifact72grid.gameObject);
        artifact72info = GetChildComponent<Text>("info", artifact72grid.gameObject);
        artifact72btn = GetChildComponent<Button>("bottom/artifact72/upgradebtn", false);
        artifact72btn.onClick.AddListener(() =>
        {
            UpgradeArtifact72();
        });
        artifact72price = GetChildComponent<Text>("value", artifact72btn.gameObject);
        
        doTweenId = "temporaryartifactupgrade";
    }

    protected override void OnInit()
    {
        spaceEssence = ES3.Load<int>("SpaceEssence");
        artifact71Lv = ES3.Load<int>("TemporaryArtifact71Lv");
        // The price doubles per level: 600 × 2^(Lv−1). Lv 1 costs 600, Lv 2 costs 1200 and Lv 5
        // costs 9600. Pow returns a float, which is rounded back to an int before the multiply.
        artifact71UpgradePrice = artifactUpgradePrice * Mathf.RoundToInt(Mathf.Pow(2, artifact71Lv - 1));
        artifact72Lv = ES3.Load<int>("TemporaryArtifact72Lv");
        artifact72UpgradePrice = artifactUpgradePrice * Mathf.RoundToInt(Mathf.Pow(2, artifact72Lv - 1));

        coin.text = spaceEssence.ToString();
        // At the cap of 6 the current label reads Max, and the mark, the next label and the
        // upgrade button are hidden, so no further upgrade is offered.
        artifact71current.text = "球状闪电 Lv."+(artifact71Lv==6 ? "Max" : artifact71Lv.ToString());
        artifact71mark.SetActive(artifact71Lv!=6);
        artifact71next.gameObject.SetActive(artifact71Lv!=6);
        // This is written even at the cap, where the label stays hidden.
        artifact71next.text = "球状闪电 Lv."+(artifact71Lv+1);
        // The level is the count, so the info text shows the count this upgrade brings the power
        // up to: one past the current level.
        artifact71info.text = string.Format("增加至{0}颗电球",artifact71Lv+1);

        artifact71btn.gameObject.SetActive(artifact71Lv!=6);
        artifact71price.text = artifact71UpgradePrice.ToString();
        // The colour shows whether the balance covers this price. It is recomputed only here and
        // after an upgrade.
        artifact71price.color = spaceEssence >= artifact71UpgradePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        artifact71grid.Reposition();
        
        // Same row logic as artifact 71, but the cap is 4.
        artifact72current.text = "环绕盾牌 Lv."+(artifact72Lv==4 ? "Max" : artifact72Lv.ToString());
        artifact72mark.SetActive(artifact72Lv!=4);
        artifact72next.gameObject.SetActive(artifact72Lv!=4);
        artifact72next.text = "环绕盾牌 Lv."+(artifact72Lv+1);
        artifact72info.text = string.Format("增加至{0}面护盾",artifact72Lv+1);

        artifact72btn.gameObject.SetActive(artifact72Lv!=4);
        artifact72price.text = artifact72UpgradePrice.ToString();
        artifact72price.color = spaceEssence >= artifact72UpgradePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        artifact72grid.Reposition();
    }

    /// <summary>
    /// Plays the click sound even when nothing happens. It returns at the cap of 6 and does nothing
    /// when the balance is below the current price.
    /// </summary>
    public void UpgradeArtifact71()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        if (artifact71Lv >= 6)
        {
            return;
        }
        if (spaceEssence >= artifact71UpgradePrice)
        {
            // The balance and the level are both saved before any UI is redrawn.
            spaceEssence -= artifact71UpgradePrice;
            ES3.Save<int>("SpaceEssence", spaceEssence);
            artifact71Lv++;
            ES3.Save<int>("TemporaryArtifact71Lv", artifact71Lv);
            coin.text = spaceEssence.ToString();
            // Price for the next step. Going from Lv 2 to Lv 3 raises it from 1200 to 2400.
            artifact71UpgradePrice = artifactUpgradePrice * Mathf.RoundToInt(Mathf.Pow(2, artifact71Lv - 1));

            // Redraws the row with the same rules as OnInit. The button disappears once the level
            // reaches 6.
            artifact71current.text = "球状闪电 Lv."+(artifact71Lv==6 ? "Max" : artifact71Lv.ToString());
            artifact71mark.SetActive(artifact71Lv!=6);
            artifact71next.gameObject.SetActive(artifact71Lv!=6);
            artifact71next.text = "球状闪电 Lv."+(artifact71Lv+1);
            artifact71info.text = string.Format("增加至{0}颗电球",artifact71Lv+1);
            artifact71btn.gameObject.SetActive(artifact71Lv!=6);
            artifact71price.text = artifact71UpgradePrice.ToString();
            // Compared against the reduced balance and the new, doubled price.
            artifact71price.color = spaceEssence >= artifact71UpgradePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            artifact71grid.Reposition();
            
            // The new balance is passed as the single element of the argument array.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[]{spaceEssence});
        }
    }

    /// <summary>
    /// Mirrors UpgradeArtifact71 for artifact 72, capped at 4. Trace: with 1500 essence at Lv 2
    /// (price 1200), it leaves 300 essence at Lv 3 and shows a price of 2400 in the not-enough
    /// colour.
    /// </summary>
    public void UpgradeArtifact72()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        if (artifact72Lv >= 4)
        {
            return;
        }
        if (spaceEssence >= artifact72UpgradePrice)
        {
            spaceEssence -= artifact72UpgradePrice;
            ES3.Save<int>("SpaceEssence", spaceEssence);
            artifact72Lv++;
            ES3.Save<int>("TemporaryArtifact72Lv", artifact72Lv);
            coin.text = spaceEssence.ToString();
            artifact72UpgradePrice = artifactUpgradePrice * Mathf.RoundToInt(Mathf.Pow(2, artifact72Lv - 1));

            artifact72current.text = "环绕盾牌 Lv."+(artifact72Lv==4 ? "Max" : artifact72Lv.ToString());
            artifact72mark.SetActive(artifact72Lv!=4);
            artifact72next.gameObject.SetActive(artifact72Lv!=4);
            artifact72next.text = "环绕盾牌 Lv."+(artifact72Lv+1);
            artifact72info.text = string.Format("增加至{0}面护盾",artifact72Lv+1);
            artifact72btn.gameObject.SetActive(artifact72Lv!=4);
            artifact72price.text = artifact72UpgradePrice.ToString();
            artifact72price.color = spaceEssence >= artifact72UpgradePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            artifact72grid.Reposition();
            
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[]{spaceEssence});
        }
    }
}
