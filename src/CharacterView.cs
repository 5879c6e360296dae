/*
 * Shows one character's details and lets the player unlock, upgrade and select that character.
 * Awake caches controls from the top, bottom and bottomright groups and wires the buttons. OnInit
 * loads the SpaceEssence balance from ES3. UpdateCharacterInfo fills the panel from a
 * CharacterData whose ID is a 1-based number into the Datas and GameConstants tables. Unlock and
 * Upgrade spend the cached balance, save it and the character state through ES3, and send
 * UpdateCoin. OnClose destroys the heart and armor child views created for the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;

public class CharacterView : BaseView
{
    //top
    private Image icon;
    private Text charactername;
    private Text info1;
    private Text level;
    private Transform hp;
    private List<HpView> hpViews;
    private List<ArmorView> armorViews;
    private Button cancelbtn;
    private Image weaponicon;

    //bottom
    private Text passiveskillname;
    private Text passiveskillinfo;

    /// <summary>
    /// Replaced in Awake by every Image under each stat row, including one on the row object
    /// itself, so the length follows the prefab rather than the initial 5.
    /// </summary>
    private Image[] attackBgs = new Image[5];
    private Image[] attackSpeedBgs = new Image[5];
    private Image[] magazineBgs = new Image[5];
    private Image[] moveSpeedBgs = new Image[5];

    //bottom right
    private Button unlockbtn;
    private Text unlockprice;
    private Button upgradebtn;
    private Text upgradeprice;
    private Button selectbtn;

    /// <summary>
    /// Set by UpdateCharacterInfo; Unlock, Upgrade and Select use it and index, so
    /// UpdateCharacterInfo must run before any button is pressed.
    /// </summary>
    private CharacterData characterData;

    /// <summary>
    /// A 1-based character number parsed from CharacterData.ID. Every table lookup uses index - 1,
    /// while ChangeCharacter receives it unshifted.
    /// </summary>
    private int index;
    /// <summary>
    /// Level runs up to 5 here: upgrading stops at 5, and WeaponIcons[lv - 1] picks one icon per
    /// level.
    /// </summary>
    private int lv;

    /// <summary>
    /// Local copy of the saved balance, loaded in OnInit and written back after each purchase.
    /// </summary>
    private int spaceEssence;

    private void Awake()
    {
        //top
        GameObject top = GetChild("top",true);
        icon = GetChildComponent<Image>("icon", top, true);
        charactername = GetChildComponent<Text>("name", top, true);
        info1 = GetChildComponent<Text>("info1", top, true);
        level = GetChildComponent<Text>("level", top, true);
        hp = GetChild("hp", top, true).transform;

        hpViews = new List<HpView>();
        armorViews = new List<ArmorView>();

        cancelbtn = GetChildComponent<Button>("cancelbtn", top, true);
        // Cancel closes through BaseView.Destroy, which pools the view by default.
        cancelbtn.onClick.AddListener(delegate
        {
            Destroy();
        });

        weaponicon = GetChildComponent<Image>("weaponicon", top, true);

        //bottom
        GameObject bottom = GetChild("bottom",true);
        passiveskillname = GetChildComponent<Text>("passiveskillname", bottom, true);
        passiveskillinfo = GetChildComponent<Text>("passiveskillinfo", bottom, true);
        attackBgs = GetChild("attack", bottom, true).GetComponentsInChildren<Image>();
        attackSpeedBgs = GetChild("attackspeed", bottom, true).GetComponentsInChildren<Image>();
        magazineBgs = GetChild("magazine", bottom, true).GetComponentsInChildren<Image>();
        moveSpeedBgs = GetChild("movespeed", bottom, true).GetComponentsInChildren<Image>();

        //bottom-right
        GameObject bottomRight = GetChild("bottomright",true);
        unlockbtn = GetChildComponent<Button>("unlockbtn", bottomRight, true);
        unlockbtn.onClick.AddListener(delegate
        {
            Unlock();
        });
        // Each price label is a direct child named value under its own button.
        unlockprice = GetChildComponent<Text>("value", unlockbtn.gameObject, true);

        upgradebtn = GetChildComponent<Button>("upgradebtn", bottomRight, true);
        upgradebtn.onClick.AddListener(delegate
        {
            Upgrade();
        });
        upgradeprice = GetChildComponent<Text>("value", upgradebtn.gameObject, true);

        selectbtn = GetChildComponent<Button>("selectbtn", bottomRight, true);
        selectbtn.onClick.AddListener(delegate
        {
            Select();
        });

        // The tween id that BaseView's Restart and PlayBackwards calls target for this panel.
        doTweenId = "character";
    }

    protected override void OnInit()
    {
        base.OnInit();

        // Reloaded on every open and reopen, so prices are colored against the current saved
        // balance.
        spaceEssence = ES3.Load<int>("SpaceEssence");
    }

    /// <summary>
    /// Destroys every heart and armor view created by UpdateCharacterInfo and empties both lists.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();

        for (int i = 0; i < hpViews.Count; i++)
        {
            hpViews[i].Destroy();
        }
        hpViews.Clear();

        for (int i = 0; i < armorViews.Count; i++)
        {
            armorViews[i].Destroy();
        }
        armorViews.Clear();
    }

    public void UpdateCharacterInfo(CharacterData data)
    {
        characterData = data;

        // For example, ID "3" gives index 3, so the lookups read CharacterLv[2],
        // CharacterUnlock[2] and Unlock_Price[2]. A non-numeric ID makes int.Parse throw.
        index = int.Parse(data.ID);
        lv = ES3.Load<int>(Datas.CharacterLv[index - 1]);

        // When unlocked, select is shown, unlock is hidden, and upgrade is shown only below level
        // 5. When locked, only the unlock button shows.
        selectbtn.gameObject.SetActive(ES3.Load<bool>(Datas.CharacterUnlock[index - 1]));
        unlockbtn.gameObject.SetActive(!ES3.Load<bool>(Datas.CharacterUnlock[index - 1]));
        upgradebtn.gameObject.SetActive(ES3.Load<bool>(Datas.CharacterUnlock[index - 1]) && lv < 5);

        icon.sprite = ES3.Load<bool>(Datas.CharacterUnlock[index - 1]) ? characterData.Icon : characterData.LockIcon;
        icon.SetNativeSize();
        charactername.text = characterData.Name;
        info1.text = characterData.ShortDescription;
        level.text = "等级 " + lv;

        // One heart view per two hp, rounded up: hp 5 gives ceil(2.5) = 3 views, and hp 4 gives 2.
        for (int i = 0; i < Mathf.CeilToInt(characterData.hp/2.0f); i++)
        {
            var item = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Hp).GetComponent<HpView>();
            item.transform.SetParent(hp, false);
            item.transform.localScale = Vector3.one;
            hpViews.Add(item);
        }

        // Armor views go into the same hp container after the hearts, one per armor point.
        for (int i = 0; i < characterData.armor; i++)
        {
            var item = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Armor).GetComponent<ArmorView>();
            item.transform.SetParent(hp, false);
            item.transform.localScale = Vector3.one;
            armorViews.Add(item);
        }

        weaponicon.sprite = characterData.WeaponIcons[lv - 1];
        weaponicon.SetNativeSize();
        passiveskillname.text = characterData.PassiveSkillName;
        passiveskillinfo.text = characterData.PassiveSkillInfo;

        // A stat value n colors the first n images white and the rest with the off color. For
        // example, attack 3 over five images gives indices 0 to 2 white and 3 to 4 off.
        for (int i = 0; i < attackBgs.Length; i++)
        {
            attackBgs[i].color = i < characterData.attack ? Color.white : UIConstants.Color_UI_Property_Off;
        }

        for (int i = 0; i < attackSpeedBgs.Length; i++)
        {
            attackSpeedBgs[i].color = i < characterData.attackspeed ? Color.white : UIConstants.Color_UI_Property_Off;
        }

        for (int i = 0; i < magazineBgs.Length; i++)
        {
            magazineBgs[i].color = i < characterData.magazine ? Color.white : UIConstants.Color_UI_Property_Off;
        }

        for (int i = 0; i < moveSpeedBgs.Length; i++)
        {
            moveSpeedBgs[i].color = i < characterData.speed ? Color.white : UIConstants.Color_UI_Property_Off;
        }

        unlockprice.text = GameConstants.Unlock_Price[index - 1].ToString();
        // Colored by whether the cached balance covers the price.
        unlockprice.color = spaceEssence >= GameConstants.Unlock_Price[index - 1] ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;

        // Upgrade_Price[lv] is the cost of going from lv to lv + 1. At level 5 no price is set,
        // since the button is hidden.
        if (lv < 5)
        {
            upgradeprice.text = GameConstants.Upgrade_Price[lv].ToString();
            upgradeprice.color = spaceEssence >= GameConstants.Upgrade_Price[lv] ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
        }
    }

    private void Unlock()
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);

        // When the balance is short nothing changes, though the click sound has already played.
        if (spaceEssence >= GameConstants.Unlock_Price[index - 1])
        {
            spaceEssence -= GameConstants.Unlock_Price[index - 1];
            // Level is reloaded so that the upgrade price shown after unlocking matches the saved
            // level.
            lv = ES3.Load<int>(Datas.CharacterLv[index - 1]);

            // Balance and unlock flag are saved before UpdateCoin goes out, and
            // ColonyManager.UnlockCharacter then receives the 0-based slot.
            ES3.Save("SpaceEssence", spaceEssence);
            ES3.Save(Datas.CharacterUnlock[index - 1], true);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { spaceEssence });

            icon.sprite = characterData.Icon;
            icon.SetNativeSize();
            selectbtn.gameObject.SetActive(true);
            unlockbtn.gameObject.SetActive(false);
            upgradebtn.gameObject.SetActive(true);
            upgradeprice.text = GameConstants.Upgrade_Price[lv].ToString();
            upgradeprice.color = spaceEssence >= GameConstants.Upgrade_Price[lv] ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;

            MMSingleton<ColonyManager>.Instance.UnlockCharacter(index - 1);
        }
    }

    private void Upgrade()
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);

        // These checks match the button state in code: a locked character or level 5 returns
        // without spending.
        if (!ES3.Load<bool>(Datas.CharacterUnlock[index - 1]))
        {
            return;
        }

        if (lv == 5)
        {
            return;
        }

        // For example, at lv 2 the cost is Upgrade_Price[2]. On success lv becomes 3, the new
        // level is saved, and the weapon icon switches to WeaponIcons[2].
        if (spaceEssence >= GameConstants.Upgrade_Price[lv])
        {
            spaceEssence -= GameConstants.Upgrade_Price[lv];
            lv++;

            ES3.Save("SpaceEssence", spaceEssence);
            Singleton<UINotify>.Get().SendNotification(UIEvent.UpdateCoin, new object[] { spaceEssence });
            ES3.Save(Datas.CharacterLv[index - 1], lv);
            level.text = "等级 " + lv;

            // After reaching level 5 the upgrade button hides instead of showing a price.
            if (lv < 5)
            {
                upgradeprice.text = GameConstants.Upgrade_Price[lv].ToString();
                upgradeprice.color = spaceEssence >= GameConstants.Upgrade_Price[lv] ? UIConstants.Color_UI_SpaceEssence_Enough : UIConstants.Color_UI_SpaceEssence_NotEnough;
            }
            else
            {
                upgradebtn.gameObject.SetActive(false);
            }

            weaponicon.sprite = characterData.WeaponIcons[lv - 1];
            weaponicon.SetNativeSize();
        }
    }

    private void Select()
    {
        // The unlock check comes before the click sound, so pressing select on a locked character
        // plays nothing.
        if (!ES3.Load<bool>(Datas.CharacterUnlock[index - 1]))
        {
            return;
        }

        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click, false);

        // Receives the 1-based index, unlike UnlockCharacter; the panel then closes through
        // Destroy.
        MMSingleton<ColonyManager>.Instance.ChangeCharacter(index);
        Destroy();
    }
}
