/*
 * Pause screen with two tabs: a character page with the player's character and its two weapon
 * slots, and an artifact page listing collected artifacts. It also holds toggles for aim assist,
 * bloom and sound, and buttons to resume or give up. Awake looks up every widget once and wires
 * the buttons. OnInit fills them from the first player, the artifact manager and the settings, and
 * runs again from OnReOpen each time the view is shown again. Tab and weapon selections are
 * 1-based numbers, mapped to the two-element arrays by subtracting one, and Destroy reverses the
 * open tweens and may defer teardown until they rewind.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.UI;

public class PauseView : BaseView
{
    /// <summary>
    /// Index 0 is the character page and 1 the artifact page, and the same order holds for
    /// subViewSelects, subViewSelectDotweens and doTweenId_subview.
    /// </summary>
    GameObject[] subViews = new GameObject[2];
    GameObject[] subViewSelects = new GameObject[2];
    DOTweenAnimation[] subViewSelectDotweens = new DOTweenAnimation[2];
    int subViewIndex = 1; //默认第一个界面是人物属性界面=1
    Button characterbtn;
    Image charactericon;
    Text charactername;
    Text characterinfo1;
    Text characterinfo2;

    /// <summary>
    /// Slots 0 and 1 of the first player's weapon inventory, captured in OnInit; slot 1 may be null
    /// when there is no second weapon.
    /// </summary>
    InventoryWeapon[] weaponDatas = new InventoryWeapon[2];
    Image[] weaponicons = new Image[2];
    DOTweenAnimation[] weaponiconDotweens = new DOTweenAnimation[2];
    Button weaponbtn1;
    Button weaponbtn2;
    Transform weaponselect;
    DOTweenAnimation weaponnamebg;
    Text weaponname;
    Text triggermode;
    Text damage;
    Text firerate;
    Text bulletspeed;
    Text reloadtime;
    Text ammo;
    Text maxammo;
    Text accuracy;
    Text knockbackforce;
    Text cri;
    int weaponIndex = 1; //默认第一个界面武器是第一把武器

    Button artifactbtn;
    Image artifacticon;
    Text artifactname;
    Text artifactinfo1;
    Text artifactinfo2;
    Transform artifactlistgrid;
    RectTransform artifactlistgridrect;
    float artifactDeltaHeight = 216.6667f; //文物背包每行的高度
    ArtifactView selectedArtifactView; //默认没有选中的文物
    GameObject shadow;

    Button aimassistbtn;
    Text aimassisttrigger;

    Button bloombtn;
    Text bloomtrigger;

    Button sfxbtn;
    Text sfxtrigger;

    Button quitbtn;
    Button resumebtn;

    CharacterData characterData;

    string[] doTweenId_subview = new string[] { "pause_character", "pause_artifact" }; //子播放Dotween
    /// <summary>
    /// Number of artifact entries already created under artifactlistgrid. OnInit creates entries
    /// only from this index onward, so the list grows across reopenings instead of being rebuilt.
    /// </summary>
    int artifactCount;

    void Awake()
    {
        subViews[0] = GetChild("character", true);
        subViews[1] = GetChild("artifact", true);

        characterbtn = GetChildComponent<Button>("topleft/characterbtn", false);
        // Tabs are numbered 1 for character and 2 for artifact, matching subViewIndex.
        characterbtn.onClick.AddListener(() => { SwitchSubView(1); });
        subViewSelects[0] = GetChild("select", characterbtn.gameObject, true);
        subViewSelectDotweens[0] = subViewSelects[0].GetComponent<DOTweenAnimation>();
        GameObject characterinfo = GetChild("characterinfo", subViews[0], true);
        charactericon = GetChildComponent<Image>("charactericon", characterinfo, true);
        charactername = GetChildComponent<Text>("charactername", characterinfo, true);
        characterinfo1 = GetChildComponent<Text>("characterinfo1", characterinfo, true);
        characterinfo2 = GetChildComponent<Text>("characterinfo2", characterinfo, true);

        GameObject weaponinfo = GetChild("weaponinfo", subViews[0], true);
        weaponbtn1 = GetChildComponent<Button>("base1", weaponinfo, true);
        weaponbtn1.onClick.AddListener(() => { SwitchWeapon(1); });
        weaponicons[0] = GetChildComponent<Image>("weapon1", weaponinfo, true);
        weaponiconDotweens[0] = weaponicons[0].GetComponent<DOTweenAnimation>();
        weaponbtn2 = GetChildComponent<Button>("base2", weaponinfo, true);
        weaponbtn2.onClick.AddListener(() => { SwitchWeapon(2); });
        weaponicons[1] = GetChildComponent<Image>("weapon2", weaponinfo, true);
        weaponiconDotweens[1] = weaponicons[1].GetComponent<DOTweenAnimation>();
        weaponselect = GetChild("selectbox", weaponinfo, true).transform;
        weaponnamebg = GetChildComponent<DOTweenAnimation>("weaponnamebg", weaponinfo, true);
        weaponname = GetChildComponent<Text>("weaponname", weaponinfo, true);
        triggermode = GetChildComponent<Text>("grid/triggermode/value", weaponinfo, false);
        damage = GetChildComponent<Text>("grid/damage/value", weaponinfo, false);
        firerate = GetChildComponent<Text>("grid/firerate/value", weaponinfo, false);
        bulletspeed = GetChildComponent<Text>("grid/bulletspeed/value", weaponinfo, false);
        reloadtime = GetChildComponent<Text>("grid/reloadtime/value", weaponinfo, false);
        ammo = GetChildComponent<Text>("grid/ammo/value", weaponinfo, false);
        maxammo = GetChildComponent<Text>("grid/maxammo/value", weaponinfo, false);
        accuracy = GetChildComponent<Text>("grid/accuracy/value", weaponinfo, false);
        knockbackforce = GetChildComponent<Text>("grid/knockbackforce/value", weaponinfo, false);
        cri = GetChildComponent<Text>("grid/cri/value", weaponinfo, false);

        artifactbtn = GetChildComponent<Button>("topleft/artifactbtn", false);
        artifactbtn.onClick.AddListener(() => { SwitchSubView(2); });
        subViewSelects[1] = GetChild("select", artifactbtn.gameObject, true);
        subViewSelectDotweens[1] = subViewSelects[1].GetComponent<DOTweenAnimation>();
        GameObject artifactinfo = GetChild("artifact/artifactinfo", false);
        artifacticon = GetChildComponent<Image>("artifacticon", artifactinfo, true);
        artifactname = GetChildComponent<Text>("artifactname", artifactinfo, true);
        artifactinfo1 = GetChildComponent<Text>("artifactinfo1", artifactinfo, true);
        artifactinfo2 = GetChildComponent<Text>("artifactinfo2", artifactinfo, true);
        artifactlistgrid = GetChild("artifact/artifactlist/artifactlistbase/scrollview/viewport/artifactlistgrid", false).transform;
        artifactlistgridrect = artifactlistgrid.GetComponent<RectTransform>();
        shadow = GetChild("artifact/artifactinfo/shadow", false);

        aimassistbtn = GetChildComponent<Button>("topright/aimassistbtn", false);
        aimassistbtn.onClick.AddListener(() => { SwitchAimAssist(); });
        aimassisttrigger = GetChildComponent<Text>("trigger", aimassistbtn.gameObject, true);

        bloombtn = GetChildComponent<Button>("topright/bloombtn", false);
        bloombtn.onClick.AddListener(() => { SwitchBloom(); });
        bloomtrigger = GetChildComponent<Text>("trigger", bloombtn.gameObject, true);

        sfxbtn = GetChildComponent<Button>("topright/sfxbtn", false);
        sfxbtn.onClick.AddListener(() => { SwitchSfx(); });
        sfxtrigger = GetChildComponent<Text>("trigger", sfxbtn.gameObject, true);

        quitbtn = GetChildComponent<Button>("bottomleft/exitbtn", false);
        quitbtn.onClick.AddListener(() => { Quit(); });
        resumebtn = GetChildComponent<Button>("bottomright/restorebtn", false);
        resumebtn.onClick.AddListener(() => { Resume(); });

        // Id of this view's own open animation, replayed by OnReOpen and played backwards by
        // Destroy.
        doTweenId = "pause";
    }

    protected override void ViewBind()
    {
        base.ViewBind();
        RegisterAction(typeof(PauseViewAction).Name);
    }

    protected override void OnInit()
    {
        // Returns to the character tab; if that tab is already showing, SwitchSubView only plays
        // the click sound.
        SwitchSubView(1);

        // Everything below reads from the first player only.
        characterData = (CharacterData)LevelManager.Instance.Players[0].Data;
        charactericon.sprite = characterData.Icon;
        charactername.text = characterData.Name;
        characterinfo1.text = characterData.ShortDescription;
        characterinfo2.text = characterData.Description;

        weaponDatas[0] = (InventoryWeapon)LevelManager.Instance.Players[0].CharacterInventory.WeaponInventory.Content[0];
        weaponDatas[1] = (InventoryWeapon)LevelManager.Instance.Players[0].CharacterInventory.WeaponInventory.Content[1];
        // Reset so the equality check in SwitchWeapon cannot skip the refresh: slot 1 is always
        // redrawn with freshly read data, even if it was selected when the view last closed.
        weaponIndex = -1;
        SwitchWeapon(1);
        // SwitchWeapon draws only the selected slot's icon, so slot 2's icon is shown here up
        // front whenever a second weapon exists.
        if (weaponDatas[1] != null)
        {
            weaponicons[1].gameObject.SetActive(true);
            weaponicons[1].sprite = weaponDatas[1].Icon;
            weaponicons[1].SetNativeSize();
        }

        if (ArtifactManager.Get().Content.Count > 0)
        {
            // Runs only when the manager holds a different number of artifacts than entries built
            // so far. Example: with 3 entries built and 5 artifacts, the loop creates entries for
            // indices 3 and 4.
            if (artifactCount != ArtifactManager.Get().Content.Count) //文物有变化
            {
                for (int i = artifactCount; i < ArtifactManager.Get().Content.Count; i++)
                {
                    ArtifactView artifactView = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Artifact).GetComponent<ArtifactView>();
                    artifactView.transform.SetParent(artifactlistgrid, false);
                    artifactView.UpdateIcon(ArtifactManager.Get().Content[i], true);
                    // Only the first artifact ever added starts selected and fills the detail
                    // panel; later additions leave the current selection alone.
                    artifactView.UpdateSelect(i == 0);
                    if (i == 0)
                    {
                        selectedArtifactView = artifactView;
                        selectedArtifactView.UpdateSelect(true);
                        artifacticon.color = Color.white;
                        artifacticon.sprite = selectedArtifactView.artifactData.Icon;
                        artifactname.text = selectedArtifactView.artifactData.ItemName;
                        artifactinfo1.text = selectedArtifactView.artifactData.ShortDescription;
                        artifactinfo2.text = selectedArtifactView.artifactData.Description;
                    }
                }
                artifactCount = ArtifactManager.Get().Content.Count;
                // The grid gets one row per 8 entries and zero width delta. For example, 8
                // artifacts give (7/8)+1 = 1 row, and 9 give (8/8)+1 = 2 rows, about 433.33 units
                // high.
                artifactlistgridrect.sizeDelta = Vector2.up * (artifactDeltaHeight * (((artifactCount - 1) / 8) + 1));
            }
        }
        // The detail shadow is shown only when at least one artifact exists.
        shadow.SetActive(artifactCount > 0);

        aimassisttrigger.text = GameManager.Instance.Settings.AimAssist ? "ON" : "OFF";
        aimassisttrigger.color = GameManager.Instance.Settings.AimAssist ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;

        bloomtrigger.text = GameManager.Instance.Settings.Bloom ? "ON" : "OFF";
        bloomtrigger.color = GameManager.Instance.Settings.Bloom ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;

        // The sound toggle's label follows the MusicOn setting.
        sfxtrigger.text = SoundManager.Instance.Settings.MusicOn ? "ON" : "OFF";
        sfxtrigger.color = SoundManager.Instance.Settings.MusicOn ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;
    }

    public override void OnReOpen()
    {
        // Clears the guard set by Destroy so this view can be closed again.
        isDestroy = false;
        // Drops the teardown callback attached by the previous Destroy; otherwise the next rewind
        // of the open tween would run DestroyEvent again.
        if (doTween && doTween.hasOnRewind && doTween.onRewind != null)
        {
            doTween.onRewind.RemoveAllListeners();
        }

        // Replays the view's opening tween and the character tab's tween, then refreshes all
        // contents through OnInit.
        DOTween.Restart(doTweenId, true);
        DOTween.Restart(doTweenId_subview[0], true);
        OnInit();
    }

    public override void Destroy(bool isPushInPool = true)
    {
        // Repeated calls while closing are ignored until OnReOpen resets the flag.
        if (isDestroy) return;
        isDestroy = true;

        OnClose();

        // If the base view's tween has a rewind callback, teardown waits until the backwards
        // playback below reaches its start; otherwise it runs at once. The listener is added
        // before PlayBackwards so it is already in place when the rewind happens.
        if (doTween && doTween.hasOnRewind && doTween.onRewind != null)
        {
            doTween.onRewind.AddListener(() => { DestroyEvent(isPushInPool); });
        }
        else
        {
            DestroyEvent(isPushInPool);
        }

        // Both tab tweens are reversed, whichever tab is showing.
        DOTween.PlayBackwards(doTweenId);
        DOTween.PlayBackwards(doTweenId_subview[0]);
        DOTween.PlayBackwards(doTweenId_subview[1]);
    }

    /// <summary>
    /// index is 1 for the character tab or 2 for the artifact tab; other values fall outside the
    /// arrays.
    /// </summary>
    void SwitchSubView(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        // Clicking the tab that is already shown changes nothing beyond the sound.
        if (subViewIndex == index) return;
        
        // The old tab and its highlight are hidden before subViewIndex changes, because both are
        // addressed through it.
        subViews[subViewIndex - 1].SetActive(false);
        subViewSelects[subViewIndex - 1].SetActive(false);
        subViewIndex = index;
        DOTween.Restart(doTweenId_subview[subViewIndex - 1], true);
        subViews[subViewIndex - 1].SetActive(true);
        subViewSelects[subViewIndex - 1].SetActive(true);
        subViewSelectDotweens[subViewIndex - 1].DORestart();
    }

    /// <summary>
    /// Shows the stats of weapon slot 1 or 2 in the shared detail panel and moves the selection
    /// box.
    /// </summary>
    void SwitchWeapon(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        // Selecting an empty second slot is ignored.
        if (index == 2 && weaponDatas[index - 1] == null) return;
            
        if (weaponIndex == index) return;

        weaponnamebg.DORestart();
        weaponIndex = index;

        weaponicons[weaponIndex - 1].sprite = weaponDatas[weaponIndex - 1].Icon;
        weaponicons[weaponIndex - 1].SetNativeSize();
        weaponiconDotweens[weaponIndex - 1].DORestart();
        // The selection box sits at x -580 for both slots, at y 100 for slot 1 and y -180 for slot
        // 2.
        weaponselect.localPosition = new Vector2(-580, weaponIndex == 1 ? 100 : -180);
        weaponname.text = weaponDatas[weaponIndex - 1].ItemName;
        triggermode.text = weaponDatas[weaponIndex - 1].TriggerMode;
        damage.text = weaponDatas[weaponIndex - 1].Damage.ToString();
        // Time values get a seconds suffix, ammo values a rounds suffix and the critical rate a
        // percent sign; the rest are plain numbers.
        firerate.text = weaponDatas[weaponIndex - 1].FireRate + "秒";
        bulletspeed.text = weaponDatas[weaponIndex - 1].BulletSpeed.ToString();
        reloadtime.text = weaponDatas[weaponIndex - 1].ReloadTime + "秒";
        ammo.text = weaponDatas[weaponIndex - 1].Ammo + "发";
        maxammo.text = weaponDatas[weaponIndex - 1].MaxAmmo + "发";
        accuracy.text = weaponDatas[weaponIndex - 1].Accuracy.ToString();
        knockbackforce.text = weaponDatas[weaponIndex - 1].KnockBackForce.ToString();
        cri.text = weaponDatas[weaponIndex - 1].CriticalRate + "%";
    }

    /// <summary>
    /// Moves the artifact highlight to the given entry and copies its data into the detail panel;
    /// picking the current entry does nothing. artifactView must not be null, since it is
    /// dereferenced right after assignment.
    /// </summary>
    public void UpdateSelectedArtifact(ArtifactView artifactView)
    {
        if (selectedArtifactView != artifactView)
        {
            // selectedArtifactView is null only before any artifact has been selected.
            if (selectedArtifactView != null)
            {
                selectedArtifactView.UpdateSelect(false);
            }
            selectedArtifactView = artifactView;
            selectedArtifactView.UpdateSelect(true);
            artifacticon.sprite = selectedArtifactView.artifactData.Icon;
            artifactname.text = selectedArtifactView.artifactData.ItemName;
            artifactinfo1.text = selectedArtifactView.artifactData.ShortDescription;
            artifactinfo2.text = selectedArtifactView.artifactData.Description;
        }
    }

    /// <summary>
    /// Each toggle flips the setting through its manager, then re-reads it to set the label and
    /// color, so the label shows whatever value the manager ends up with.
    /// </summary>
    void SwitchAimAssist()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        GameManager.Instance.SwitchAimAssist();
        aimassisttrigger.text = GameManager.Instance.Settings.AimAssist ? "ON" : "OFF";
        aimassisttrigger.color = GameManager.Instance.Settings.AimAssist ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;
    }

    void SwitchBloom()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        GameManager.Instance.SwitchBloom();
        bloomtrigger.text = GameManager.Instance.Settings.Bloom ? "ON" : "OFF";
        bloomtrigger.color = GameManager.Instance.Settings.Bloom ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;
    }

    void SwitchSfx()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        SoundManager.Instance.SwitchMusicAndSfx();
        sfxtrigger.text = SoundManager.Instance.Settings.MusicOn ? "ON" : "OFF";
        sfxtrigger.color = SoundManager.Instance.Settings.MusicOn ? UIConstants.Color_UI_Text_ON : UIConstants.Color_UI_Text_OFF;
    }

    /// <summary>
    /// Closes the view with the default pooled teardown, then raises the engine's unpause event.
    /// </summary>
    void Resume()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        Destroy(); //删除暂停界面
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.UnPause, null); //触发恢复游戏的事件
    }

    void Quit()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        // Opens a confirmation dialog with no times or value text, no icon and a cancel button;
        // the run ends only when confirm is pressed.
        SubView subView = (SubView)Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_SubView);
        subView.UpdateUI("放弃挑战", "立即返回飞船。", null, null, false, true, false, () => {
            // The flag is set first in the confirm callback, and the pause view is then torn down
            // without being returned to the pool.
            GameManager.IsDying = true;
            Destroy(false); //删除暂停界面
            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.UnPause, null); //触发恢复游戏的事件
            // The CloseView notification goes out before the next view is created.
            Singleton<UINotify>.Get().SendNotification(UIEvent.CloseView);
            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Victory); //创建胜利界面
        });
    }
}
