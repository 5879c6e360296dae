/*
 * A shop view that spends a flat 1200 of the saved currency to activate each of three weapon slots
 * once. Awake finds the labels, the buy buttons and the "actived" markers by child path and wires
 * each button to its slot index. OnInit loads the currency, the slot levels (only shown here) and
 * the activation flags from the ES3 save, then calls UpdateUI. ActiveWeapon charges the price,
 * saves the currency and the flag, redraws, and sends UpdateCoin. It uses the same currency and
 * level keys as the upgrade view, so levels bought there show here.
 */
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 临时武器界面：花绿钻激活武器 8、10、4（Datas.TemporaryWeapon* 同一下标），下一局开局时掉落在主角脚下。
/// </summary>
public class TemporaryWeaponView : BaseView
{
    private Text coin;
    private Button backbtn;
    private Text[] weaponlv = new Text[3];
    private Button[] weaponbtn = new Button[3];
    private Text[] weaponprice = new Text[3];
    /// <summary>
    /// The "actived" marker of each slot is shown in place of its buy button once the slot is
    /// bought.
    /// </summary>
    private GameObject[] weaponactived = new GameObject[3];
    private int spaceEssence;
    private int[] weaponLv = new int[3];
    /// <summary>
    /// Loaded from the save. No code in this view sets a flag back to false.
    /// </summary>
    private bool[] weaponActived = new bool[3];
    private int weaponActivePrice = 1200;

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
            // Each listener gets its own copy of the slot index; capturing i would give every
            // button the value 3.
            int index = i;
            GameObject weapon = GetChild("bottom/weapon" + (i + 1), false);
            weaponlv[i] = GetChildComponent<Text>("text/lv", weapon);
            weaponbtn[i] = GetChildComponent<Button>("buybtn", weapon);
            weaponbtn[i].onClick.AddListener(() =>
            {
                ActiveWeapon(index);
            });
            weaponprice[i] = GetChildComponent<Text>("value", weaponbtn[i].gameObject);
            weaponactived[i] = GetChild("actived", weapon);
        }

        doTweenId = "temporaryweapon";
    }

    protected override void OnInit()
    {
        spaceEssence = ES3.Load<int>(Datas.SpaceEssence);
        for (int i = 0; i < weaponbtn.Length; i++)
        {
            weaponLv[i] = ES3.Load<int>(Datas.TemporaryWeaponLv[i]);
            weaponActived[i] = ES3.Load<bool>(Datas.TemporaryWeaponActived[i]);
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        coin.text = spaceEssence.ToString();
        for (int i = 0; i < weaponbtn.Length; i++)
        {
            // There is no check for the maximum level here, so a slot at level 5 reads "Lv.5"
            // rather than "Max".
            weaponlv[i].text = "Lv." + weaponLv[i];
            weaponbtn[i].gameObject.SetActive(!weaponActived[i]);
            // Only the price label's colour is set here, not its text. The colour shows whether
            // 1200 is affordable.
            weaponprice[i].color = spaceEssence >= weaponActivePrice ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            weaponactived[i].SetActive(weaponActived[i]);
        }
    }

    /// <summary>
    /// 已激活或绿钻不足时只播放点击音效
    /// </summary>
    public void ActiveWeapon(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // A slot that is already active is also hidden in UpdateUI, so this return covers a
        // repeated or late click.
        if (weaponActived[index])
        {
            return;
        }
        if (spaceEssence >= weaponActivePrice)
        {
            // For example, 1500 becomes 300; with 1199 or less, nothing changes beyond the click
            // sound.
            spaceEssence -= weaponActivePrice;
            ES3.Save<int>(Datas.SpaceEssence, spaceEssence);
            weaponActived[index] = true;
            ES3.Save<bool>(Datas.TemporaryWeaponActived[index], weaponActived[index]);
            UpdateUI();

            // The new total is passed as the only payload element, as in the upgrade view.
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { spaceEssence });
        }
    }
}
