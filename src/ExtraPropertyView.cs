/*
 * Runs a shop screen where a saved currency balance buys permanent level-ups for armor, health and
 * magazine capacity. Awake finds the labels and buttons and hooks each buy button to its upgrade
 * method. OnInit then loads the balance and the three levels from ES3 storage and fills in the
 * prices, colors and level texts. The three upgrade methods share the cached balance and price
 * fields. After a purchase each one saves the new state, refreshes its own row, recolors all three
 * prices and broadcasts the new balance through UINotify.
 */
using MoreMountains.TopDownEngine.UI;
using MoreMountains.TopDownEngine;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using ExtensionMethod;

public class ExtraPropertyView : BaseView
{
    private Text coin;
    private Button backbtn;
    
    private Button extraarmorbtn;
    private Text extraarmorprice;
    private Text extraarmor;
    /// <summary>
    /// Base prices in armor, health, magazine order. A row's price is its base times (level + 1)
    /// squared, so armor costs 600 at level 0 and 600 * 9 = 5400 at level 2.
    /// </summary>
    private int[] extraPropertyPrice = new int[] { 600, 800, 400 };

    private Button extrahealthbtn;
    private Text extrahealthprice;
    private Text extrahealth;
    
    private Button extramagazinebtn;
    private Text extramagazineprice;
    private Text extramagazine;
    /// <summary>
    /// Cached copy of the saved balance; purchases check and lower this value instead of reloading
    /// it from storage.
    /// </summary>
    private int spaceEssence;
    private int extraarmorLv;
    private int extraarmorPrice;
    private int extrahealthLv;
    private int extrahealthPrice;
    private int extramagazineLv;
    private int extramagazinePrice;

    /// <summary>
    /// Widgets are resolved once by path, so these paths must match the view's child hierarchy.
    /// </summary>
    private void Awake()
    {
        coin = this.GetChildComponent<Text>("top/coin/coinvalue", false);
        backbtn = this.GetChildComponent<Button>("top/backbtn", false);
        backbtn.onClick.AddListener(() =>
        {
            Destroy(true);
        });

        //护甲
        GameObject armor = this.GetChild("bottom/armor", false);
        
        // Buy buttons and their price texts are looked up under each section object, while the
        // level texts use full paths from this view.
        extraarmorbtn = this.GetChildComponent<Button>("buybtn", armor.gameObject, true);
        extraarmorbtn.onClick.AddListener(() => { UpgradeArmor(); });
        
        extraarmorprice = this.GetChildComponent<Text>("value", extraarmorbtn.gameObject, true);
        extraarmor = this.GetChildComponent<Text>("bottom/armor/text/current", false);


        //生命值 
        GameObject health = this.GetChild("bottom/health", false);
        
        extrahealthbtn = this.GetChildComponent<Button>("buybtn", health.gameObject, true);
        extrahealthbtn.onClick.AddListener(() => { UpgradeHealth(); });
        
        extrahealthprice = this.GetChildComponent<Text>("value", extrahealthbtn.gameObject, true);
        extrahealth = this.GetChildComponent<Text>("bottom/health/text/current", false);

        //弹夹容量
        GameObject magazine = this.GetChild("bottom/magazine", false);
        
        extramagazinebtn = this.GetChildComponent<Button>("buybtn", magazine.gameObject, true);
        extramagazinebtn.onClick.AddListener(() => { UpgradeMagazine(); });
        
        extramagazineprice = this.GetChildComponent<Text>("value", extramagazinebtn.gameObject, true);
    
        extramagazine = this.GetChildComponent<Text>("bottom/magazine/text/current", false);

        this.doTweenId = "extraproperty";
    }

    /// <summary>
    /// Rebuilds every value from storage each time it runs, so the screen reflects what was last
    /// saved.
    /// </summary>
    protected override void OnInit()
    {
        // These ES3 keys are the same ones the upgrade methods write back, so the names must stay
        // in step.
        spaceEssence = ES3.Load<int>("SpaceEssence");
        extraarmorLv = ES3.Load<int>("ExtraArmor");
        extrahealthLv = ES3.Load<int>("ExtraHealth");
        // Magazine level is stored as a fraction (level * 0.1) and turned back into a whole level
        // here. Rounding absorbs float error, so a saved 0.3 still gives level 3 even if the
        // division comes out just under 3.
        extramagazineLv = Mathf.RoundToInt(ES3.Load<float>("ExtraMagazine")/0.1f);
        
        coin.text = spaceEssence.ToString();
        extraarmorPrice = extraPropertyPrice[0] *
                    Mathf.RoundToInt(Mathf.Pow(extraarmorLv + 1, 2));
        extraarmorprice.text = extraarmorPrice.ToString();

        // Uses the enough color only when the balance covers the price; an exactly equal balance
        // counts as enough.
        extraarmorprice.color = spaceEssence >= extraarmorPrice
            ? UIConstants.Color_UI_SpaceEssence_Enough
            : UIConstants.Color_UI_SpaceEssence_NotEnough;
        extraarmor.text = "当前+" + extraarmorLv;
        
        extrahealthPrice = extraPropertyPrice[1] *
                    Mathf.RoundToInt(Mathf.Pow(extrahealthLv + 1, 2));
        extrahealthprice.text = extrahealthPrice.ToString();
        
        extrahealthprice.color = spaceEssence >= extrahealthPrice
            ? UIConstants.Color_UI_SpaceEssence_Enough
            : UIConstants.Color_UI_SpaceEssence_NotEnough;
        extrahealth.text = "当前+" + extrahealthLv;

        extramagazinePrice = extraPropertyPrice[2] *
                    Mathf.RoundToInt(Mathf.Pow(extramagazineLv + 1, 2));
        extramagazineprice.text = extramagazinePrice.ToString();
        
        extramagazineprice.color = spaceEssence >= extramagazinePrice
            ? UIConstants.Color_UI_SpaceEssence_Enough
            : UIConstants.Color_UI_SpaceEssence_NotEnough;
        // Magazine level is shown as a percent, e.g. level 3 reads +30%.
        extramagazine.text = "当前+" + (extramagazineLv * 10)+"%";
    }

    #region ButtonListener

    /// <summary>
    /// Buys one armor level if the balance covers the current price. Otherwise only the click sound
    /// plays and nothing changes.
    /// </summary>
    public void UpgradeArmor()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);
        if (spaceEssence >= extraarmorPrice)
        {
            // Balance and level are both saved at once, so the purchase persists with no later
            // save step.
            spaceEssence -= extraarmorPrice;
            ES3.Save("SpaceEssence", spaceEssence);
            extraarmorLv += 1;
            ES3.Save("ExtraArmor", extraarmorLv);
            coin.text = spaceEssence.ToString();
            // The next price uses the new level, e.g. going from level 0 to 1 raises armor from
            // 600 to 600 * 4 = 2400.
            extraarmorPrice = extraPropertyPrice[0] *
                        Mathf.RoundToInt(Mathf.Pow(extraarmorLv + 1, 2));
            extraarmorprice.text = extraarmorPrice.ToString();
            extraarmor.text = "当前+" + extraarmorLv;
            
            // All three colors are refreshed because the shared balance just dropped and may no
            // longer cover the other rows. Their prices did not change, so the cached values still
            // apply.
            extraarmorprice.color = spaceEssence >= extraarmorPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extrahealthprice.color = spaceEssence >= extrahealthPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extramagazineprice.color = spaceEssence >= extramagazinePrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            
            // Broadcasts the new balance under UpdateCoin for any listener.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin,spaceEssence);
        }
    }

    /// <summary>
    /// Same flow as UpgradeArmor, priced from base 800: at level 1 the next level costs 800 * 4 =
    /// 3200.
    /// </summary>
    public void UpgradeHealth()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);
        if (spaceEssence >= extrahealthPrice)
        {
            
            spaceEssence -= extrahealthPrice;
            ES3.Save("SpaceEssence", spaceEssence);
            extrahealthLv += 1;
            ES3.Save("ExtraHealth", extrahealthLv);
            coin.text = spaceEssence.ToString();
            extrahealthPrice = extraPropertyPrice[1] *
                        Mathf.RoundToInt(Mathf.Pow(extrahealthLv + 1, 2));
            extrahealthprice.text = extrahealthPrice.ToString();
            extrahealth.text = "当前+" + extrahealthLv;
            
            extraarmorprice.color = spaceEssence >= extraarmorPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extrahealthprice.color = spaceEssence >= extrahealthPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extramagazineprice.color = spaceEssence >= extramagazinePrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin,spaceEssence);
        }
    }

    /// <summary>
    /// Same flow for magazine capacity with base 400, except the level is saved as a fraction to
    /// match the conversion in OnInit.
    /// </summary>
    public void UpgradeMagazine()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);
        if (spaceEssence >= extramagazinePrice)
        {
            spaceEssence -= extramagazinePrice;
            ES3.Save("SpaceEssence", spaceEssence);
            extramagazineLv += 1;
            // The key holds the fraction rather than the level, e.g. level 2 saves 0.2.
            ES3.Save("ExtraMagazine", extramagazineLv*0.1f);
            coin.text = spaceEssence.ToString();
            extramagazinePrice = extraPropertyPrice[2] *
                        Mathf.RoundToInt(Mathf.Pow(extramagazineLv + 1, 2));
            extramagazineprice.text = extramagazinePrice.ToString();
            // Label uses the same percent form as OnInit, so both paths show level 2 as +20%.
            extramagazine.text = "当前+" + (extramagazineLv *10)+"%";
            
            extraarmorprice.color = spaceEssence >= extraarmorPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extrahealthprice.color = spaceEssence >= extrahealthPrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            extramagazineprice.color = spaceEssence >= extramagazinePrice
                ? UIConstants.Color_UI_SpaceEssence_Enough
                : UIConstants.Color_UI_SpaceEssence_NotEnough;
            // Sent only after a successful purchase, carrying the balance already saved above.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin,spaceEssence);
        }
    }
    #endregion
}
