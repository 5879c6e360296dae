/*
 * Runs the in-game HUD. Awake looks up its widgets by child path and wires buttons to InputManager
 * calls, sounds and engine events; other game code then pushes state in through the public Update,
 * Play and Init methods. Heart and armor icons are created and removed through UIManager so the
 * row matches the latest hp, max hp and armor counts. The minimap is built by GenerateMiniMap and
 * revealed room by room by UpdateMiniMap. Update eases a lagging boss health bar and the opening
 * progress bar each frame, and clear tweens, guides and the boss intro finish through callbacks
 * registered in Awake.
 */
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameView : BaseView
{
    /// <summary>
    /// Shared parent of heart and armor views; sibling order keeps all hearts first and armor after
    /// them.
    /// </summary>
    private Transform hpRoot;
    private List<HpView> hpViews;
    private List<ArmorView> armorViews;
    /// <summary>
    /// Last max hp applied to the heart row; zero means the row has not been built, which
    /// UpdatePlayerHp treats as its first call.
    /// </summary>
    private int curMaxHp;
    /// <summary>
    /// Number of armor views currently shown, compared against each new armor count to add or
    /// remove views.
    /// </summary>
    private int curArmor;

    private GameObject bosshpRoot;
    /// <summary>
    /// Trails bosshpSlider through SmoothDamp, so the gap between the two bars shows recent damage.
    /// </summary>
    private Slider bosshpTempSlider;
    private Slider bosshpSlider;
    private Text bossname;
    private Text bosshpvalue;
    /// <summary>
    /// Held as float so curhp / maxBossHp in UpdateBossHp is float division rather than integer
    /// division.
    /// </summary>
    private float maxBossHp;
    /// <summary>
    /// Target fraction the temp boss slider eases toward each frame.
    /// </summary>
    private float hpRate;
    private float sliderSmoothTime = 0.2f;
    /// <summary>
    /// SmoothDamp velocity for the boss bar; it must persist between frames for the easing to stay
    /// continuous.
    /// </summary>
    private float refHpRate;
    /// <summary>
    /// SmoothDamp velocity for the progress bar, kept between frames for the same reason.
    /// </summary>
    private float refProgress;

    private CanvasGroup coinGroup;
    private Text coin;

    private Transform minimapRoot;
    /// <summary>
    /// Indexed like the rectangles list given to GenerateMiniMap, so a room index from
    /// UpdateMiniMap maps straight to its view.
    /// </summary>
    private List<RoomView> roomViews;
    /// <summary>
    /// Indexed like paths, so pathViews[i] draws the corridor described by paths[i].
    /// </summary>
    private List<PathView> pathViews;
    /// <summary>
    /// Index of the room the player is in, or -1 while on a path.
    /// </summary>
    private int currentRoom;
    private int currentPath;
    /// <summary>
    /// Each entry holds in x and y the indices of the two rooms a corridor joins.
    /// </summary>
    private List<Vector2Int> paths;
    private Text level;
    private Button pausebtn;
    private Text key;

    private Button secgunbtn;
    private Slider secgunAmmoSlider;
    private Text secgunAmmo;
    private Image secgunIcon;

    private NovaButton shootbtn;
    private Image shootgunIcon;
    private Button meleebtn;
    private Image meleebtnMask;
    private GameObject meleebtnIcon;
    private Button dodgebtn;
    private Image dodgebtnMask;
    private GameObject dodgebtnIcon;
    private Button pickupbtn;

    private Slider ammoSlider;
    private Text ammo;

    private DOTweenAnimation hurt;
    private DOTweenAnimation pickhp;
    private DOTweenAnimation pickshield;

    private Text scenename;
    private Text scenelv;
    private Slider progress;
    /// <summary>
    /// Stays false until the opening progress tween completes, so the progress slider holds its
    /// start value while the panel animates in.
    /// </summary>
    private bool progressSliding;
    /// <summary>
    /// Value the progress slider eases toward once progressSliding is set.
    /// </summary>
    private float targetProgress;
    private Image[] levelpoints;
    private Transform bossroot;
    private Transform characterroot;
    private Image character;

    private DOTweenAnimation newartifacttips;
    private Image artifacticon;
    private Text artifactname;
    private Text artifactinfo;

    private Text areaname;
    private Text arealv;

    private DOTweenAnimation roomClear;
    /// <summary>
    /// Tween id passed to DOTween.Restart; it must match the id set on the room clear animation.
    /// </summary>
    private string roomclear = "roomclear";
    private DOTweenAnimation sceneClear;
    private string sceneclear = "sceneclear";

    private Transform guide;
    /// <summary>
    /// One next button per guide page, filled in Awake from the pages under guide.
    /// </summary>
    private Button[] guidebtns = new Button[5];

    private GameObject bossshowup;
    private Transform bossbaseroot;
    private Transform bossspriteroot;
    private Transform bossnameroot;

    private void Awake()
    {
        // topleft
        hpRoot = GetChild("topleft/hp/hpgrid").transform;
        hpViews = new List<HpView>();
        armorViews = new List<ArmorView>();

        // top
        bosshpRoot = GetChild("top/bosshp");
        bosshpTempSlider = this.GetChildComponent<Slider>("bosstemphpslider", bosshpRoot);
        bosshpSlider = this.GetChildComponent<Slider>("bosshpslider", bosshpRoot);
        bossname = this.GetChildComponent<Text>("bossname", bosshpRoot);
        bosshpvalue = this.GetChildComponent<Text>("bosshpvalue", bosshpRoot);
        bosshpRoot.SetActive(false);

        // topright
        coinGroup = this.GetChildComponent<CanvasGroup>("topright/coin");
        // The coin text sits under the coin group, so it is searched for from that object.
        coin = this.GetChildComponent<Text>("coinvalue", coinGroup.gameObject);

        minimapRoot = GetChild("mapmask/maps").transform;
        roomViews = new List<RoomView>(); // index -> room set
        pathViews = new List<PathView>(); // index -> path set
        // Neither a room nor a path is current until GenerateMiniMap sets the spawn room.
        currentRoom = -1;
        currentPath = -1;
        level = this.GetChildComponent<Text>("topright/minimap/mapmask/level");

        pausebtn = this.GetChildComponent<Button>("topright/pause");
        pausebtn.onClick.AddListener(() =>
        {
            Pause();
        });

        key = this.GetChildComponent<Text>("topright/key/value");

        // bottomright
        secgunbtn = this.GetChildComponent<Button>("bottomright/secgun");
        secgunbtn.onClick.AddListener(() =>
        {
            MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_SwitchWeapon);

            InputManager.Instance.SwitchWeaponButtonDown();
        });
        // Hidden until UpdateSecondWeapon reports an active second weapon.
        secgunbtn.gameObject.SetActive(false);
        secgunAmmoSlider = this.GetChildComponent<Slider>("secgunammoslider", secgunbtn.gameObject);
        secgunAmmo = this.GetChildComponent<Text>("secgunammovalue", secgunbtn.gameObject);
        secgunIcon = this.GetChildComponent<Image>("secgunicon", secgunbtn.gameObject);

        shootbtn = this.GetChildComponent<NovaButton>("bottomright/shoot");
        // The press, hold and release phases go to separate InputManager calls.
        shootbtn.onPointDown = () => { InputManager.Instance.ShootButtonDown(); };
        shootbtn.onPointPressed = () => { InputManager.Instance.ShootButtonPressed(); };
        shootbtn.onPointUp = () => { InputManager.Instance.ShootButtonUp(); };
        shootgunIcon = this.GetChildComponent<Image>("shootgunicon", shootbtn.gameObject);
        meleebtn = this.GetChildComponent<Button>("bottomright/melee");
        meleebtn.onClick.AddListener(() => { InputManager.Instance.MeleeButtonDown(); });
        meleebtnMask = this.GetChildComponent<Image>("meleemask", meleebtn.gameObject);
        meleebtnIcon = GetChild("meleeicon_enable", meleebtn.gameObject);
        dodgebtn = this.GetChildComponent<Button>("bottomright/dodge");
        dodgebtn.onClick.AddListener(() => { InputManager.Instance.DashButtonDown(); });
        dodgebtnMask = this.GetChildComponent<Image>("dodgemask", dodgebtn.gameObject);
        dodgebtnIcon = GetChild("dodgeicon_enable", dodgebtn.gameObject);
        pickupbtn = this.GetChildComponent<Button>("bottomright/pickup");
        pickupbtn.onClick.AddListener(() => { PickUp(); });
        // Hidden at start; UpdatePickUpButton swaps it with the shoot button.
        pickupbtn.gameObject.SetActive(false);

        ammoSlider = this.GetChildComponent<Slider>("bottomright/ammo/ammoslider");
        ammo = this.GetChildComponent<Text>("bottomright/ammo/ammovalue");

        // screenfx
        hurt = this.GetChildComponent<DOTweenAnimation>("screenfx/hurt");
        pickhp = this.GetChildComponent<DOTweenAnimation>("screenfx/pickhp");
        pickshield = this.GetChildComponent<DOTweenAnimation>("screenfx/pickshield");

        // opening
        scenename = this.GetChildComponent<Text>("opening/areaname");
        scenelv = this.GetChildComponent<Text>("opening/level");
        // The progress slider starts easing only after this tween finishes.
        this.GetChildComponent<DOTweenAnimation>("opening/progress").onComplete.AddListener(() => { progressSliding = true; });
        progress = this.GetChildComponent<Slider>("opening/progress/slider");
        // Points come back in hierarchy order, so point i lines up with the i < level test in
        // GenerateMiniMap.
        levelpoints = GetChild("opening/progress/points").GetComponentsInChildren<Image>();
        bossroot = GetChild("opening/progress/bossroot").transform;
        characterroot = GetChild("opening/progress/characterroot").transform;
        character = this.GetChildComponent<Image>("character", characterroot);

        // newartifacttips
        var tips = GetChild("newartifacttips");
        newartifacttips = tips.GetComponent<DOTweenAnimation>();
        artifacticon = this.GetChildComponent<Image>("icon", tips);
        artifactname = this.GetChildComponent<Text>("name", tips);
        artifactinfo = this.GetChildComponent<Text>("info", tips);

        // levelfinish
        areaname = this.GetChildComponent<Text>("levelfinish/scale/areaname");
        arealv = this.GetChildComponent<Text>("levelfinish/scale/level");
        roomClear = this.GetChildComponent<DOTweenAnimation>("roomfinish/base");
        // Both clear animations end the same way: doors unlock, then an artifact reward may open.
        roomClear.onComplete.AddListener(() =>
        {
            MMGameEvent.Trigger("UnlockDoors");
            OpenArtifactReward();
        });
        sceneClear = this.GetChildComponent<DOTweenAnimation>("levelfinish/scale");
        sceneClear.onComplete.AddListener(() =>
        {
            MMGameEvent.Trigger("UnlockDoors");
            OpenArtifactReward();
        });

        // guide
        guide = GetChild("guide", true).transform;

        for (var i = 0; i < guide.childCount; i++)
        {
            guidebtns[i] = guide.GetChild(i).Find("btnnext").GetComponent<Button>();

            // The loop variable is shared across iterations, so each handler captures its own copy
            // of the page index.
            var page = i;
            guidebtns[i].onClick.AddListener(() =>
            {
                // Closing a page also lifts the input block that RoomGuide set when it showed the
                // page.
                guide.GetChild(page).gameObject.SetActive(false);
                InputManager.InputBlock = false;
            });
        }

        // bossshowup
        bossshowup = GetChild("bossshowup", true);
        bossbaseroot = GetChild("bases", bossshowup.gameObject).transform;
        bossspriteroot = GetChild("bosses", bossshowup.gameObject).transform;
        bossnameroot = GetChild("names", bossshowup.gameObject).transform;
        // The end of the name tween ends the boss intro and undoes the pause triggered in
        // BossShowingUp.
        bossnameroot.GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            bossshowup.SetActive(false);

            TopDownEngineEvent.Trigger(TopDownEngineEventTypes.UnPause);
        });
    }

    private void Update()
    {
        // Runs the per-frame easing of the boss and progress sliders.
        SliderSmoothDamp();
    }

    protected override void ViewBind()
    {
        base.ViewBind();

        RegisterAction(nameof(GameViewAction));
    }

    private void Pause()
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        // The pause view is created before the engine pause event is raised.
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Pause);
        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Pause);
    }

    public void UpdateCoin(int coin)
    {
        this.coin.text = coin.ToString();
    }

    public void UpdateKey(int key)
    {
        // A count of 3 is shown as "x3".
        this.key.text = "x" + key;
    }

    /// <summary>
    /// Each heart stands for two hp points. Hearts are rebuilt when max hp changes, every half is
    /// refilled from curHp, and armor icons are added or removed to match curArmor.
    /// </summary>
    public void UpdatePlayerHp(int curHp, int maxHp, int curArmor)
    {
        // First call builds ceil(maxHp / 2) hearts: maxHp 7 gives 4 hearts, the last showing only
        // one half.
        if (curMaxHp == 0)
        {
            curMaxHp = maxHp;
            for (var i = 0; i < Mathf.CeilToInt(maxHp / 2.0f); i++)
            {
                var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Hp).GetComponent<HpView>();
                view.transform.SetParent(hpRoot, false);
                view.transform.localScale = Vector3.one;
                hpViews.Add(view);
            }
        }
        // Armor views are first created when armor rises from zero. After this block this.curArmor
        // equals curArmor, so the later armor block does nothing on the same call.
        if (this.curArmor == 0 && curArmor > 0)
        {
            this.curArmor = curArmor;
            for (int i = 0; i < curArmor; i++)
            {
                var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Armor).GetComponent<ArmorView>();
                view.transform.SetParent(hpRoot, false);
                view.transform.localScale = Vector3.one;
                // Index hpViews.Count is the first slot after the hearts, keeping armor to the
                // right of them.
                view.transform.SetSiblingIndex(hpViews.Count);
                armorViews.Add(view);
            }
        }

        // Compared with the stored max, a rise adds the missing hearts and a drop removes hearts
        // from the end of the row.
        if (curMaxHp != maxHp)
        {
            // One heart per two points, rounded up, as when the row is first built: 6 to 7 adds a
            // heart.
            var diff = Mathf.Abs(Mathf.CeilToInt(maxHp / 2.0f) - hpViews.Count);
            // 增加最大hp行
            if (curMaxHp < maxHp)
            {
                for (var i = 0; i < diff; i++)
                {
                    var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Hp).GetComponent<HpView>();
                    view.transform.SetParent(hpRoot, false);
                    view.transform.localScale = Vector3.one;
                    // Set before Add, so the new heart goes right after the last heart and ahead
                    // of the armor icons.
                    view.transform.SetSiblingIndex(hpViews.Count);
                    hpViews.Add(view);
                }
            }
            // 减少最大hp行
            else
            {
                for (var i = 0; i < diff; i++)
                {
                    // Trims from the end so the remaining hearts keep their indices for the refill
                    // loop below.
                    Singleton<UIManager>.Get().RemoveView(hpViews[hpViews.Count - 1], true);
                    hpViews.RemoveAt(hpViews.Count - 1);
                }
            }
            curMaxHp = maxHp;
        }
        // Point i maps to heart i / 2, half i % 2, and is full when i < curHp. With maxHp 6 and
        // curHp 3, heart 0 is full, heart 1 has its first half full and heart 2 is empty.
        for (int i = 0; i < maxHp; i++)
        {
            hpViews[i / 2].UpdateHp(i % 2, i < curHp);
        }

        // After the first build, armor changes are applied by difference: 2 to 4 adds two views
        // and 4 to 1 removes three.
        if (this.curArmor != curArmor)
        {
            var diff = Mathf.Abs(this.curArmor - curArmor);
            // 增加护甲
            if (this.curArmor < curArmor)
            {
                for (int i = 0; i < diff; i++)
                {
                    var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Armor).GetComponent<ArmorView>();
                    view.transform.SetParent(hpRoot, false);
                    view.transform.localScale = Vector3.one;
                    // Each new armor view lands in the first slot after the hearts, ahead of the
                    // armor views already there.
                    view.transform.SetSiblingIndex(hpViews.Count);
                    armorViews.Add(view);
                }
            }
            // 减少护甲
            else
            {
                for (var i = 0; i < diff; i++)
                {
                    // Removal goes by list order, taking the most recently added view.
                    Singleton<UIManager>.Get().RemoveView(armorViews[armorViews.Count - 1], true);
                    armorViews.RemoveAt(armorViews.Count - 1);
                }
            }
            this.curArmor = curArmor;
        }
    }

    /// <summary>
    /// The slider shows magazine fill and the text shows loaded over reserve: curAmmo 8 with
    /// maxAmmo 30 shows "8/22".
    /// </summary>
    public void UpdateFirstWeaponAmmo(int curAmmo, int magazineSize, int maxAmmo)
    {
        ammoSlider.value = (float)curAmmo / magazineSize;
        ammo.text = curAmmo + "/" + (maxAmmo - curAmmo);
    }

    public void UpdateFirstWeapon(Sprite icon)
    {
        shootgunIcon.sprite = icon;
    }

    /// <summary>
    /// The second weapon shows only the loaded count next to its fill bar.
    /// </summary>
    public void UpdateSecondWeaponAmmo(int curAmmo, int maxAmmo)
    {
        secgunAmmoSlider.value = (float)curAmmo / maxAmmo;
        secgunAmmo.text = "" + curAmmo;
    }

    /// <summary>
    /// When inactive the button is only hidden and its slider, text and icon keep their old values.
    /// </summary>
    public void UpdateSecondWeapon(bool active, Sprite icon, int curAmmo, int maxAmmo)
    {
        secgunbtn.gameObject.SetActive(active);
        if (active)
        {
            secgunAmmoSlider.value = (float)curAmmo / maxAmmo;
            secgunAmmo.text = "" + curAmmo;
            secgunIcon.sprite = icon;
        }
    }

    public void GenerateMiniMap(int scene, int world, int level, List<Vector2Int> rectangles, List<Vector2Int> paths, int InitialSpawnPointIndex)
    {
        scenename.text = GameConstants.Game_Scene_Name[scene];
        // The level number within a world cycles 1 to 3: world 2, level 5 gives "2-2" and level 4
        // gives "2-1".
        scenelv.text = world + "-" + ((level - 1) % 3 + 1);
        this.level.text = scenelv.text;
        this.paths = paths;
        areaname.text = GameConstants.Game_Scene_Name[scene];
        arealv.text = scenelv.text;
        // The bar spans 15 levels in 14 steps. It starts at the previous level's mark and eases to
        // the current one: level 3 goes from 1/14 to 2/14, and level 1 stays at 0.
        progress.value = level == 1 ? 0 : (level - 2) / 14.0f;
        targetProgress = level == 1 ? 0 : (level - 1) / 14.0f;
        for (var i = 0; i < levelpoints.Length; i++)
        {
            // Points for levels up to and including the current one are colored as cleared.
            levelpoints[i].color = i < level ? UIConstants.Color_UI_Progress_Clear : UIConstants.Color_UI_Progress_NoClear;
        }
        for (var i = 0; i < bossroot.childCount; i++)
        {
            // Boss marker i stands for level (i + 1) * 3 and shows alive while that level is not
            // yet passed. At level 4, marker 0 shows dead and marker 1 alive.
            bossroot.GetChild(i).Find((i + 1) * 3 >= level ? "boss_alive" : "boss_dead").gameObject.SetActive(true);
        }
        character.sprite = LevelManager.Instance.Players[0].Data.Icon;
        character.SetNativeSize();
        // The character icon moves 150 units along the bar per level.
        characterroot.localPosition = new Vector2(150 * (level - 1), 0);

        for (var i = 0; i < rectangles.Count; i++)
        {
            var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Room).GetComponent<RoomView>();
            view.transform.SetParent(minimapRoot, false);
            // Room grid cells are spaced 53 units apart on the map.
            view.transform.localPosition = new Vector2(rectangles[i].x * 53, rectangles[i].y * 53);
            roomViews.Add(view);
            view.gameObject.SetActive(false);
        }
        for (var i = 0; i < paths.Count; i++)
        {
            var view = Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Path).GetComponent<PathView>();
            view.transform.SetParent(minimapRoot, false);
            // Rooms with equal x form a vertical corridor, placed half a cell (26.5) from the
            // first room toward the second and rotated 90 degrees. Otherwise the corridor is
            // horizontal and offset along x. Rooms at (0,0) and (0,1) give a path at (0, 26.5).
            if (roomViews[paths[i].x].transform.localPosition.x == roomViews[paths[i].y].transform.localPosition.x)
            {
                view.transform.localPosition = new Vector2(roomViews[paths[i].x]
                    .transform.localPosition.x, roomViews[paths[i].x]
                    .transform.localPosition.y + 26.5f * Mathf.Sign(rectangles[paths[i].y].y - rectangles[paths[i].x].y));
                view.transform.localEulerAngles = Vector3.forward * 90;
            }
            else
            {
                view.transform.localPosition = new Vector2(roomViews[paths[i].x]
                    .transform.localPosition.x + 26.5f * Mathf.Sign(rectangles[paths[i].y].x - rectangles[paths[i].x].x), roomViews[paths[i].x].transform.localPosition.y);
                view.transform.localEulerAngles = Vector3.zero;
            }
            pathViews.Add(view);
            view.gameObject.SetActive(false);
        }
        // The spawn room and every corridor touching it are revealed. The map root is shifted by
        // the negated room position so that room sits at the mask centre.
        currentRoom = InitialSpawnPointIndex;
        roomViews[currentRoom].Locate(true);
        roomViews[currentRoom].gameObject.SetActive(true);
        for (var i = 0; i < paths.Count; i++)
        {
            if (paths[i].x == currentRoom || paths[i].y == currentRoom)
            {
                pathViews[i].gameObject.SetActive(true);
            }
        }
        minimapRoot.localPosition = new Vector3(-roomViews[currentRoom].transform.localPosition.x, -roomViews[currentRoom].transform.localPosition.y);
    }

    /// <summary>
    /// index is a room index or a path index depending on tilemapTerrainType. Entering one marks it
    /// and unmarks whichever of the two was current.
    /// </summary>
    public void UpdateMiniMap(int index, TilemapTerrainType tilemapTerrainType)
    {
        switch (tilemapTerrainType)
        {
            case TilemapTerrainType.TilemapTerrainType_Room:
                // A new room is revealed with its corridors. DOKill stops any unfinished move
                // first, so two moves never run on the map root at once.
                if (currentRoom != index)
                {
                    currentRoom = index;
                    roomViews[currentRoom].Locate(true);
                    roomViews[currentRoom].gameObject.SetActive(true);
                    for (var i = 0; i < paths.Count; i++)
                    {
                        if (paths[i].x == currentRoom || paths[i].y == currentRoom)
                        {
                            pathViews[i].gameObject.SetActive(true);
                        }
                    }
                    minimapRoot.DOKill();
                    minimapRoot.DOLocalMove(new Vector3(-roomViews[currentRoom].transform.localPosition.x, -roomViews[currentRoom].transform.localPosition.y), 0.5f);
                }
                // Stepping off a path into a room clears the path's marker and the path index.
                if (currentPath != -1)
                {
                    pathViews[currentPath].Locate(false);
                    currentPath = -1;
                }
                break;
            case TilemapTerrainType.TilemapTerrainType_Path:
                // Entering a corridor reveals both rooms it joins and centres the map on the
                // corridor.
                if (currentPath != index)
                {
                    currentPath = index;

                    pathViews[currentPath].Locate(true);
                    roomViews[paths[currentPath].x].gameObject.SetActive(true);
                    roomViews[paths[currentPath].y].gameObject.SetActive(true);
                    minimapRoot.DOKill();
                    minimapRoot.DOLocalMove(new Vector3(-pathViews[currentPath].transform.localPosition.x, -pathViews[currentPath].transform.localPosition.y), 0.5f);
                }
                if (currentRoom != -1)
                {
                    roomViews[currentRoom].Locate(false);
                    currentRoom = -1;
                }
                break;
        }
    }

    /// <summary>
    /// The dodge button stays disabled with an empty mask until UpdateDashMask reports a fill of 1
    /// or more.
    /// </summary>
    public void DashStart()
    {
        dodgebtn.interactable = false;
        dodgebtnMask.fillAmount = 0;
        dodgebtnIcon.SetActive(false);
    }

    public void UpdateDashMask(float value)
    {
        // The fill is a fraction from 0 to 1, and re-enabling happens at 1 or more.
        dodgebtnMask.fillAmount = value;
        if (value >= 1)
        {
            dodgebtn.interactable = true;
            dodgebtnIcon.SetActive(true);
        }
    }

    public void MeleeStart()
    {
        // Same cooldown scheme as the dash: disabled and emptied here, refilled and re-enabled by
        // UpdateMeleeMask.
        meleebtn.interactable = false;
        meleebtnMask.fillAmount = 0;
        meleebtnIcon.SetActive(false);
    }

    public void UpdateMeleeMask(float value)
    {
        meleebtnMask.fillAmount = value;
        if (value >= 1)
        {
            meleebtn.interactable = true;
            meleebtnIcon.SetActive(true);
        }
    }

    public void AddArtifact(ArtifactData artifactData)
    {
        // The tip animation restarts from its beginning on each new artifact, even if it is still
        // playing.
        newartifacttips.DORestart();
        artifacticon.sprite = artifactData.Icon;
        artifactname.text = artifactData.ItemName;
        artifactinfo.text = artifactData.ShortDescription;
    }

    /// <summary>
    /// Both boss bars start full, so the trailing bar has no gap until the first hit.
    /// </summary>
    public void InitBossHp(string bossname, int hp)
    {
        hpRate = 1;
        bosshpTempSlider.value = 1;
        bosshpSlider.value = 1;
        this.bossname.text = bossname;
        maxBossHp = hp;
        bosshpvalue.text = hp + "/" + hp;
        bosshpRoot.SetActive(true);
    }

    public void UpdateBossHp(int curhp)
    {
        // A fraction of max: 50 of 200 gives 0.25. The main bar jumps to it, and the temp bar
        // eases toward it in SliderSmoothDamp.
        hpRate = curhp / maxBossHp;
        bosshpSlider.value = hpRate;
        bosshpvalue.text = curhp + "/" + maxBossHp;
        if (curhp <= 0)
        {
            // Called by name through Invoke, so HideBossHp must keep that name; the bar stays for
            // half a second after death.
            Invoke("HideBossHp", 0.5f);
        }
    }

    private void HideBossHp()
    {
        bosshpRoot.SetActive(false);
    }

    private void PickUp()
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);

        MMGameEvent.Trigger("PickUp");
    }

    /// <summary>
    /// Pickup and shoot share a slot, and exactly one of the two is visible after this call.
    /// </summary>
    public void UpdatePickUpButton(bool active)
    {
        pickupbtn.gameObject.SetActive(active);
        shootbtn.gameObject.SetActive(!active);
    }

    private void SliderSmoothDamp()
    {
        // The trailing bar eases only while the boss bar is shown.
        if (bosshpRoot.activeSelf)
        {
            bosshpTempSlider.value = Mathf.SmoothDamp(bosshpTempSlider.value, hpRate, ref refHpRate, sliderSmoothTime);
        }
        // The progress bar eases only after the opening tween has completed.
        if (progress.value != targetProgress && progressSliding)
        {
            progress.value = Mathf.SmoothDamp(progress.value, targetProgress, ref refProgress, sliderSmoothTime);
        }
    }

    public void PlayHurtFx()
    {
        hurt.DORestart();
    }

    public void PlayPickHpFx()
    {
        pickhp.DORestart();
    }

    public void PlayPickShieldFx()
    {
        pickshield.DORestart();
    }

    public void PlayRoomClearFx()
    {
        // Restarts by id, so every tween carrying the "roomclear" id plays again.
        DOTween.Restart(roomclear);
    }

    public void PlaySceneClearFx()
    {
        DOTween.Restart(sceneclear);
    }

    private void OpenArtifactReward()
    {
        // A reward opens when the counter reaches 2 and artifacts remain. Opening it resets the
        // counter to zero.
        if (GameManager.Instance.ArtifactRewardCounter == 2 && ArtifactObserver.GetArtifactCount() > 0)
        {
            GameManager.Instance.ArtifactRewardCounter = 0;

            Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_ArtifactRewardView);
        }
    }

    /// <summary>
    /// Each room type has its own saved flag. On a call with the flag unset, the flag is saved, the
    /// matching guide page is shown, input is blocked and the current weapon stopped, until the
    /// page's next button clears the block. A later call with the same room type skips the page.
    /// </summary>
    public void RoomGuide(TilemapRoomType tilemapRoomType)
    {
        switch (tilemapRoomType)
        {
            case TilemapRoomType.TilemapRoomType_Challenge:
                if (!ES3.Load<bool>("ChallengeGuide"))
                {
                    ES3.Save("ChallengeGuide", true);

                    guide.Find("challenge").gameObject.SetActive(true);
                    InputManager.InputBlock = true;
                    LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                }
                break;
            case TilemapRoomType.TilemapRoomType_Coin:
                if (!ES3.Load<bool>("CoinGuide"))
                {
                    ES3.Save("CoinGuide", true);

                    guide.Find("coin").gameObject.SetActive(true);
                    InputManager.InputBlock = true;
                    LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                }
                break;
            case TilemapRoomType.TilemapRoomType_Shop:
                if (!ES3.Load<bool>("ShopGuide"))
                {
                    ES3.Save("ShopGuide", true);

                    guide.Find("shop").gameObject.SetActive(true);
                    InputManager.InputBlock = true;
                    LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                }
                break;
            case TilemapRoomType.TilemapRoomType_Treasure:
                if (!ES3.Load<bool>("TreasureGuide"))
                {
                    ES3.Save("TreasureGuide", true);

                    guide.Find("treasure").gameObject.SetActive(true);
                    InputManager.InputBlock = true;
                    LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                }
                break;
            case TilemapRoomType.TilemapRoomType_Weapon:
                if (!ES3.Load<bool>("WeaponGuide"))
                {
                    ES3.Save("WeaponGuide", true);

                    guide.Find("weapon").gameObject.SetActive(true);
                    InputManager.InputBlock = true;
                    LevelManager.Instance.Players[0].CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                }
                break;
        }
    }

    /// <summary>
    /// Child bossIndex is shown in each of the three containers, so bases, sprites and names must
    /// share the same child order. The game stays paused until the name tween completes.
    /// </summary>
    public void BossShowingUp(int bossIndex)
    {
        MMPersistentSingleton<SoundManager>.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Boss_Showup);

        bossshowup.SetActive(true);
        bossbaseroot.GetChild(bossIndex).gameObject.SetActive(true);
        bossspriteroot.GetChild(bossIndex).gameObject.SetActive(true);
        bossnameroot.GetChild(bossIndex).gameObject.SetActive(true);

        TopDownEngineEvent.Trigger(TopDownEngineEventTypes.Pause);
    }
}
