/*
 * A shop view that spends the saved currency to raise the levels of three weapon slots. Awake
 * finds every label and button by child path and wires each upgrade button to its slot index.
 * Those lookups must be done before OnInit, because OnInit loads the currency and the three levels
 * from the ES3 save and then calls UpdateUI, which writes to them. UpgradeWeapon charges Price for
 * the slot, saves the currency and the new level, redraws, and sends UpdateCoin. The spaceEssence
 * and weaponLv fields are the view's copy of the saved values, and all three methods share them.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 临时武器升级界面：花绿钻提升武器 8、10、4 的等级（最高 5 级，对应 data_weapon_NN_01..05），价格每级翻倍。
/// </summary>
public class TemporaryWeaponUpgradeView : BaseView
{
    private Text coin;
    private Button backbtn;
    /// <summary>
    /// These arrays are indexed by slot 0..2: slot i is the child "bottom/weapon{i+1}" and the save
    /// key Datas.TemporaryWeaponLv[i].
    /// </summary>
    private Text[] weaponcurrent = new Text[3];
    private Text[] weaponnext = new Text[3];
    private Button[] weaponbtn = new Button[3];
    private Text[] weaponprice = new Text[3];
    private int spaceEssence;
    private int[] weaponLv = new int[3];
    private int weaponUpgradePrice = 600;
    private int weaponMaxLv = 5;

    private void Awake()
    {
        coin = GetChildComponent<Text>("top/coin/coinvalue", false);
        backbtn = GetChildComponent<Button>("top/backbtn", false);
        backbtn.onClick.AddListener(() =>
        {
            Destroy();
        });

        for (int i = 0; i < weaponbtn.Length; i++)
        {
            // The copy gives each listener its own slot. A lambda that captured i would see the
            // loop's final value 3, and every button would index out of range.
            int index = i;
            GameObject weapon = GetChild("bottom/weapon" + (i + 1), false);
            weaponcurrent[i] = GetChildComponent<Text>("current", weapon);
            weaponnext[i] = GetChildComponent<Text>("next", weapon);
            weaponbtn[i] = GetChildComponent<Button>("upgradebtn", weapon);
            weaponbtn[i].onClick.AddListener(() =>
            {
                UpgradeWeapon(index);
            });
            weaponprice[i] = GetChildComponent<Text>("value", weaponbtn[i].gameObject);
        }

        doTweenId = "temporaryweaponupgrade";
    }

    protected override void OnInit()
    {
        spaceEssence = ES3.Load<int>(Datas.SpaceEssence);
        for (int i = 0; i < weaponbtn.Length; i++)
        {
            weaponLv[i] = ES3.Load<int>(Datas.TemporaryWeaponLv[i]);
        }
        UpdateUI();
    }

    /// <summary>
    /// The price doubles with each level: level 1 gives 600 * 2^0 = 600, level 2 gives 1200 and
    /// level 4 gives 4800. At level 0, Pow gives 0.5 and RoundToInt rounds it to even, 0, so that
    /// upgrade costs nothing.
    /// </summary>
    private int Price(int index)
    {
        return weaponUpgradePrice * Mathf.RoundToInt(Mathf.Pow(2, weaponLv[index] - 1));
    }

    private void UpdateUI()
    {
        coin.text = spaceEssence.ToString();
        for (int i = 0; i < weaponbtn.Length; i++)
        {
            // At the maximum level the current label reads "Lv.Max", and the next-level label and
            // the button are hidden.
            weaponcurrent[i].text = "Lv." + (weaponLv[i] == weaponMaxLv ? "Max" : weaponLv[i].ToString());
            weaponnext[i].gameObject.SetActive(weaponLv[i] != weaponMaxLv);
            weaponnext[i].text = "Lv." + (weaponLv[i] + 1);
            weaponbtn[i].gameObject.SetActive(weaponLv[i] != weaponMaxLv);
            // The price is still written at the maximum level (600 * 16 = 9600 at level 5), but
            // its button is hidden then.
            weaponprice[i].text = Price(i).ToString();
            // The colour uses the same Price as the affordability check in UpgradeWeapon, so the
            // colour and the click result agree.
            weaponprice[i].color = spaceEssence >= Price(i) ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        }
    }

    /// <summary>
    /// 满级或绿钻不足时只播放点击音效
    /// </summary>
    public void UpgradeWeapon(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // Using >= also stops a saved level that is above the maximum.
        if (weaponLv[index] >= weaponMaxLv)
        {
            return;
        }
        if (spaceEssence >= Price(index))
        {
            // The charge is taken before weaponLv is incremented; swapping the two steps would
            // charge the next level's price.
            spaceEssence -= Price(index);
            ES3.Save<int>(Datas.SpaceEssence, spaceEssence);
            weaponLv[index]++;
            ES3.Save<int>(Datas.TemporaryWeaponLv[index], weaponLv[index]);
            UpdateUI();

            // The new currency total is sent as the only array element, so other views that show
            // the currency can refresh.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { spaceEssence });
        }
    }
}
