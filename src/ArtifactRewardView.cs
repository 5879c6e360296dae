/*
 * Offers up to three randomly drawn artifacts and lets the player buy one of them with coins.
 * Awake wires each grid slot's button to Select, and the bottom buttons to Confirm, Ad and cancel.
 * OnInit reads the player's coin count into a local copy, blocks input, stops the current weapon
 * and fills the slots; one slot may be free. Confirm charges the selected slot's price from both
 * the local count and the inventory, fires the artifact event, unblocks input and closes. OnClose
 * grants coinCount coins and restores the banner.
 */
using DG.Tweening;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 神器奖励
/// </summary>
public class ArtifactRewardView : BaseView
{
    private Transform grid;
    /// <summary>
    /// One entry per grid slot, filled in Awake by the slot's position under the grid.
    /// </summary>
    private Button[] selectbtns = new Button[3];
    private GameObject[] select = new GameObject[3];
    private Text[] artifactName = new Text[3];
    private Image[] artifactIcon = new Image[3];
    private Text[] artifactInfo = new Text[3];
    private Text[] artifactPrice = new Text[3];
    /// <summary>
    /// Slot the player has highlighted, or -1 for none.
    /// </summary>
    private int index = -1;
    /// <summary>
    /// Slot charged 0 and labelled free, or -1 when the player's FreeArtifactReward is off.
    /// </summary>
    private int freeIndex = -1;

    private Button selectbtn;
    private Button adbtn;
    private Button cancelbtn;
    private Text curcoin;

    private List<ArtifactData> artifacts = new List<ArtifactData>();
    /// <summary>
    /// Local copy of the player's coins, read in OnInit and kept in step by Confirm and Ad, so the
    /// label and the price check don't query the inventory again.
    /// </summary>
    private int coin;
    /// <summary>
    /// Coins added to the main inventory by OnClose.
    /// </summary>
    private int coinCount = 10;
    private InventoryItem coinItem;
    /// <summary>
    /// DOTween id restarted when the selected price is above the coins held.
    /// </summary>
    private string coinnotenough = "artifactreward_coinnotenough";

    private void Awake()
    {
        GameObject bottom = GetChild("bottom");
        grid = GetChild("Grid", bottom, true).transform;
        for (int i = 0; i < grid.childCount; i++)
        {
            selectbtns[i] = GetChildComponent<Button>("base1", grid.GetChild(i));
            // Copy of i so each listener keeps its own slot; a lambda capturing i itself would see
            // the loop's final value.
            int slot = i;
            selectbtns[i].onClick.AddListener(() =>
            {
                Select(slot);
            });
            select[i] = GetChild("select", grid.GetChild(i), true);
            artifactName[i] = GetChildComponent<Text>("name", grid.GetChild(i));
            artifactIcon[i] = GetChildComponent<Image>("icon", grid.GetChild(i));
            artifactInfo[i] = GetChildComponent<Text>("info", grid.GetChild(i));
            artifactPrice[i] = GetChildComponent<Text>("num", grid.GetChild(i));
        }
        selectbtn = GetChildComponent<Button>("selectbtn", bottom);
        selectbtn.onClick.AddListener(() =>
        {
            Confirm();
        });
        adbtn = GetChildComponent<Button>("adbtn", bottom);
        adbtn.onClick.AddListener(() =>
        {
            Ad();
        });
        cancelbtn = GetChildComponent<Button>("cancelbtn", bottom);
        cancelbtn.onClick.AddListener(() =>
        {
            // Cancel releases the input block set in OnInit and closes without buying.
            InputManager.InputBlock = false;
            Destroy(true);
        });
        curcoin = GetChildComponent<Text>("bottom/coin/coinvalue");

        doTweenId = "artifactreward";
    }

    protected override void OnInit()
    {
        SingletonMonoBehaviour<AdManager>.Get().PlayNativeExpress2();
        SingletonMonoBehaviour<AdManager>.Instance.CloseBanner();

        base.OnInit();
        adbtn.gameObject.SetActive(true);

        coin = LevelManager.Instance.Players[0].CharacterInventory.MainInventory.GetQuantity("coin");
        coinItem = Resources.Load<InventoryItem>("Data/data_item_coin");

        // Cleared so a selection or offer list from an earlier showing doesn't carry over;
        // artifacts is rebuilt with one entry per shown slot.
        index = -1;
        artifacts.Clear();
        // Input is blocked, movement zeroed and the weapon stopped so the character doesn't keep
        // moving or firing behind the panel.
        InputManager.InputBlock = true;
        InputManager.Instance.SetMovement(Vector2.zero);
        LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
        List<int> used = new List<int>();
        // used holds zero-based ids (ItemID minus one) already offered; for example ItemID "4"
        // gives id 3, which indexes ArtifactsList[3].
        System.Predicate<ArtifactData> shown = data => used.Contains(int.Parse(data.ItemID) - 1);

        // Random.Range with ints excludes the top value, so with 3 slots this picks 0, 1 or 2.
        freeIndex = LevelManager.Instance.Players[0].CharacterArtifact.FreeArtifactReward ? Random.Range(0, grid.childCount) : -1;
        for (int i = 0; i < grid.childCount; i++)
        {
            select[i].SetActive(false);
            // Each slot draws on its own: a 65% chance of the class 1 pool, otherwise the class 2
            // pool, from the ids not already shown, so the slots show different artifacts. When
            // the chosen pool has none left the other one serves; with none left at all the slot
            // is hidden (and so are the slots after it).
            bool class1 = Random.Range(0, 100) < 65;
            List<ArtifactData> artifactDatas = class1 ? ArtifactObserver.GetClass1ArtifactDatas() : ArtifactObserver.GetClass2ArtifactDatas();
            artifactDatas.RemoveAll(shown);
            if (artifactDatas.Count == 0)
            {
                artifactDatas = class1 ? ArtifactObserver.GetClass2ArtifactDatas() : ArtifactObserver.GetClass1ArtifactDatas();
                artifactDatas.RemoveAll(shown);
            }
            grid.GetChild(i).gameObject.SetActive(artifactDatas.Count > 0);
            if (artifactDatas.Count == 0)
            {
                continue;
            }
            int id = int.Parse(artifactDatas[Random.Range(0, artifactDatas.Count)].ItemID) - 1;
            used.Add(id);
            artifactName[i].text = ArtifactObserver.ArtifactsList[id].data.ItemName;
            artifactIcon[i].sprite = ArtifactObserver.ArtifactsList[id].data.Icon;
            artifactInfo[i].text = ArtifactObserver.ArtifactsList[id].data.UIDescription;
            artifactPrice[i].text = i == freeIndex ? "免费" : ArtifactObserver.ArtifactsList[id].data.Price.ToString();
            // Only trailing slots can be left empty, so artifacts[i] stays aligned with slot i,
            // which Confirm relies on.
            artifacts.Add(ArtifactObserver.ArtifactsList[id].data);
        }
        curcoin.text = coin.ToString();
    }

    private void Select(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // Clicking the slot already selected only plays the sound.
        if (this.index == index)
        {
            return;
        }
        this.index = index;
        // Exactly one highlight is shown, the one for the selected slot.
        for (int i = 0; i < select.Length; i++)
        {
            select[i].SetActive(i == this.index);
        }

    }

    private void Confirm()
    {
        // With no slot selected the button only plays the click sound.
        if (index == -1)
        {
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
            return;
        }
        // For example, price 30 on a non-free slot with 25 coins: the warning tween plays and
        // nothing else changes.
        int price = index == freeIndex ? 0 : artifacts[index].Price;
        if (coin < price)
        {
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
            DOTween.Restart(coinnotenough, true, -1);
            return;
        }
        // The local count, the label and the inventory are all reduced by the same price.
        coin -= price;
        curcoin.text = coin.ToString();
        LevelManager.Instance.Players[0].CharacterInventory.MainInventory.UseItem("coin", price);
        MMArtifactEvent.Trigger(MMArtifactEventType.Use, artifacts[index]);
        artifacts[index].Pick();
        InputManager.InputBlock = false;
        Destroy(true);
    }

    private void Ad()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // The callback adds 100 coins through an inventory Pick event and to the local count, then
        // hides the button, which OnInit shows again next time.
        SingletonMonoBehaviour<AdManager>.Get().PlayRewardVideo(() =>
        {
            MMInventoryEvent.Trigger(MMInventoryEventType.Pick, null, "MainInventory", coinItem, 100, 0);
            coin += 100;
            curcoin.text = coin.ToString();
            adbtn.gameObject.SetActive(false);
        });
    }

    public override void OnClose()
    {
        // Grants coinCount coins through the same Pick event the ad reward uses.
        MMInventoryEvent.Trigger(MMInventoryEventType.Pick, null, "MainInventory", coinItem, coinCount, 0);
        SingletonMonoBehaviour<AdManager>.Get().CloseNativeExpress();
        StartCoroutine(SingletonMonoBehaviour<AdManager>.Get().LoopPlayBanner());
    }
}
