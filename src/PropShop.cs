/*
 * Runs an in-world shop with four item slots. Initialization draws four distinct item kinds,
 * spawns each one hidden under its slot root, and sets the icon and price text. While the player
 * stands in the trigger, Update finds the slot root closest to the player and tweens its icon up,
 * lowering the one raised before. Trigger enter and exit toggle isActive and tell the UI to show
 * or hide the pick-up button. A "PickUp" game event received while active buys the highlighted
 * slot, so Initialization must run first to set target and characterInventory.
 */
using UnityEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using DG.Tweening;
using MoreMountains.TopDownEngine;
using TMPro;
using System.Collections.Generic;

public class PropShop : MonoBehaviour, MMEventListener<MMGameEvent>
{
    /// <summary>
    /// itemRoot, itemImage and itemPrice are parallel arrays indexed by slot. Initialization writes
    /// slots 0 to 3.
    /// </summary>
    public Transform[] itemRoot;
    public SpriteRenderer[] itemImage;
    public TextMeshPro[] itemPrice;
    public MMFeedbacks ActivationFeedback;

    private Animator animator;
    /// <summary>
    /// item holds the spawned, hidden pickup for each slot. price holds its coin cost after scaling
    /// by priceRate and rounding.
    /// </summary>
    private Transform[] item = new Transform[4];
    private int[] price = new int[4];
    private Transform target;
    private CharacterInventory characterInventory;
    /// <summary>
    /// index is the slot currently nearest the player, and lastIndex is the one raised on the
    /// previous frame. In both, -1 means no slot is highlighted.
    /// </summary>
    private int index = -1;
    private int lastIndex = -1;
    private bool isActive;
    /// <summary>
    /// Multiplies every base price before rounding. Start sets it to 1.
    /// </summary>
    private float priceRate;
    private void Start()
    {
        animator = GetComponent<Animator>();

        ActivationFeedback?.Initialization();
        priceRate = 1;

    }
    private void Update()
    {
        if (isActive)
        {
            // min starts at 0, which the loop treats as unset, so slot 0 always wins the first
            // comparison. Later slots replace it only when strictly closer, so ties keep the lower
            // index. Example: distances 3, 2, 2 select slot 1.
            float min = 0;
            for (int i = 0; i < itemRoot.Length; i++)
            {
                float dis = Vector2.Distance(itemRoot[i].position, target.position);
                if (min == 0 || min > dis)
                {
                    min = dis;
                    index = i;
                }
            }

            // Tweens run only when the nearest slot changes. The new icon rises to local y 1 and
            // the old one drops to 0.5, each over 0.25 seconds. On the first active frame nothing
            // is raised yet, so only the new icon moves.
            if (lastIndex != -1)
            {
                if (lastIndex != index)
                {
                    itemImage[index].transform.DOLocalMoveY(1, 0.25f);
                    itemImage[lastIndex].transform.DOLocalMoveY(0.5f, 0.25f);
                }
            }
            else
            {
                itemImage[index].transform.DOLocalMoveY(1, 0.25f);
            }
            lastIndex = index;
        }
        else
        {
            // After the player leaves, the raised icon is lowered once and both indices are reset,
            // so the next entry starts with no highlight.
            if (index != -1)
            {
                itemImage[index].transform.DOLocalMoveY(0.5f, 0.25f);
                index = -1;
                lastIndex = -1;
            }
        }
    }
    public void Initialization()
    {
        target = LevelManager.Instance.Players[0].transform;
        characterInventory = target.GetComponent<CharacterInventory>();
        ActivationFeedback?.PlayFeedbacks();

        // Draws four distinct kinds out of six without replacement by removing each pick from
        // remaining. For example, picks 3, 0, 5, 1 leave kinds 2 and 4 out of this shop.
        List<int> remaining = new List<int> { 0, 1, 2, 3, 4, 5 };
        List<int> picks = new List<int>();
        while (picks.Count < 4)
        {
            // The int overload of Random.Range excludes its upper bound, so the index always falls
            // inside remaining.
            int pick = remaining[Random.Range(0, remaining.Count)];
            picks.Add(pick);
            remaining.Remove(pick);
        }
        for (int i = 0; i < picks.Count; i++)
        {
            switch (picks[i])
            {
                case 0:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.AidPrefabs[0], itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    // Mathf.RoundToInt rounds exact halves to the even integer, so a scaled price
                    // of 12.5 becomes 12.
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Aid_01 * priceRate);
                    break;
                case 1:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.AidPrefabs[1], itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Aid_02 * priceRate);
                    break;
                case 2:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.ArmorPrefab, itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Armor * priceRate);
                    break;
                case 3:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.AmmoPrefab[0], itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Ammo * priceRate);
                    break;
                case 4:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.AmmoPrefab[1], itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Ammo * priceRate);
                    break;
                case 5:
                    item[i] = LevelManager.Instance.GamePool.Spawn(LevelManager.Instance.KeyPrefab, itemRoot[i]);
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Key * priceRate);
                    break;
                case 6:
                    int lv = int.Parse(characterInventory.GetWeaponRewardName().Split('_')[1]);
                    var weapon = Resources.Load<InventoryWeapon>("Data/" + "data_weapon_" + characterInventory.GetWeaponRewardName());
                    item[i] = GameObject.Instantiate(weapon.Prefab, itemRoot[i]).transform;
                    itemImage[i].sprite = item[i].GetComponent<ItemPicker>().Item.Icon;
                    price[i] = Mathf.RoundToInt(GameConstants.Price_Weapon[lv - 1] * priceRate);
                    break;
                case 7:
                    var artifact = ArtifactObserver.GetArtifactPrefab();
                    item[i] = LevelManager.Instance.GamePool.Spawn(artifact, itemRoot[i]);
                    var artifactData = ArtifactObserver.GetArtifactData(int.Parse(artifact.name.Split('_')[3]));
                    itemImage[i].sprite = artifactData.Icon;
                    price[i] = Mathf.RoundToInt(artifactData.Price * priceRate);
                    break;
            }
            // The item stays inactive until bought. The slot shows only the icon sprite and the
            // price text.
            item[i].gameObject.SetActive(false);
            itemPrice[i].text = price[i].ToString();
        }
    }
    private void BuyItem()
    {
        // A slot whose root was deactivated by an earlier purchase is already sold, so another
        // PickUp on it does nothing.
        if (!itemRoot[index].gameObject.activeSelf)
            return;
        // With too few coins nothing is deducted and the item stays hidden.
        if (characterInventory.MainInventory.GetQuantity("coin") < price[index])
            return;

        // Coins are taken first, then the slot root is hidden. The item is placed at -2.5 on its
        // root's local Y and detached, and SetParent(null) keeps that world position. It is
        // activated only after detaching, so it shows even though its former root is now inactive.
        characterInventory.MainInventory.UseItem("coin", price[index]);
        itemRoot[index].gameObject.SetActive(false);
        item[index].transform.localPosition = Vector3.up * -2.5f;
        item[index].transform.SetParent(null); 
        item[index].gameObject.SetActive(true);

    }
    protected void OnAnimationFinished()
    {
        // Disabling the Animator stops it from driving this object any further.
        animator.enabled = false;
    }
    protected void OnTriggerEnter2D(Collider2D collider)
    {
        // Any 2D collider entering sets isActive; this method checks no tag or layer.
        isActive = true;

        // ColonyViewAction, GameViewAction and GuideViewAction all subscribe to this event to
        // toggle their pick-up button.
        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, new object[] { true });
    }

    /// <summary>
    /// 当碰撞器2D（2D physics only）离开触发器时发送给接触的另一方
    /// </summary>
    /// <param name="collider">离开触发器的碰撞器2D（2D physics only）</param>
    protected void OnTriggerExit2D(Collider2D collider)
    {
        isActive = false;

        Singleton<UINotify>.Get().SendNotification(UIEvent.UpdatePickUpButton, new object[] { false });
    }

    public void OnMMEvent(MMGameEvent gameEvent)
    {
        switch (gameEvent.EventName)
        {
            // Buys only while isActive is set, using the index chosen by the latest Update.
            case "PickUp":
                if (isActive)
                    BuyItem();
                break;
        }
    }
    protected void OnEnable()
    {
        // Listening follows the enabled state, so a disabled shop ignores PickUp events. OnDisable
        // stops the same subscription.
        this.MMEventStartListening<MMGameEvent>();
    }

    /// <summary>
    /// 当对象被设为無效时执行的事件函数
    /// </summary>
    protected void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }
}
