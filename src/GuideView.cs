/*
 * Runs a scripted tutorial level, driven by a step counter restored from saved data.
 * OnGuideTriggerEnter blocks input and opens the panel for the current step. Next, or Confirm at
 * the artifact step, closes that panel, may open the following one, clears the input block and
 * advances the counter. Awake also wires the joystick, dodge, secondary-weapon, shoot and pickup
 * controls to the input manager, and the public update methods refresh pickup, dash cooldown and
 * ammo state. The final step saves step 9 and loads the colony scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using ES3Types;
using UnityEngine;
using UnityEngine.UI;

public class GuideView : BaseView
{
    #region Component
    
    /// <summary>
    /// First child of the view, holding the controls. The guide panels are children 1 to 9, shown
    /// and hidden by step.
    /// </summary>
    private Transform root;

    #region 遥感
    private GameObject joypad;
    private VariableJoystick joypadScript;
    #endregion

    #region 下方按键区
    private Button pickupbtn;
    private Button dodgebtn;
    private Image dodgebtnMask;
    private GameObject dodgebtnIcon;
    private Button secgunbtn;
    private Slider secgunAmmoSlider;
    private Text secgunAmmo;
    private Image secgunIcon;
    private NovaButton shootbtn;
    #endregion
    
    #region 弹药
    private GameObject ammoroot;
    private Slider ammoSlider;
    private Text ammo;
    #endregion

    #region 新手引导面板
    private Button guide1btn;
    private Button guide2btn;
    private Button guide3btn;
    private Button guide4btn;
    private Button guide5btn;
    private Button guide6btn;
    private Button guide7selectbtn;
    private Button guide7cancelbtn;
    /// <summary>
    /// Awake fills one button and one highlight per child of 7/bottom/Grid, so that grid must have
    /// no more than three children. Index i here matches artifacts[i].
    /// </summary>
    private Button[] selectbtns = new Button[3];
    private GameObject[] select = new GameObject[3];
    private DOTweenAnimation newartifacttips;
    private Image artifacticon;
    private Text artifactname;
    private Text artifactinfo;
    private Button guide8btn;
    private Button guide9btn;
    #endregion
    #endregion

    #region Member
    /// <summary>
    /// Current tutorial step. OnInit reads it from the GuideIndex save key, Next and
    /// OnGuideTriggerEnter switch on it, and it rises by one after each Next or Confirm.
    /// </summary>
    private int guidexIndex;
    private List<ArtifactData> artifacts = new List<ArtifactData>();
    /// <summary>
    /// Chosen option in artifacts. It starts at 0, so Confirm with no prior Select applies the
    /// first artifact.
    /// </summary>
    private int artifactIndex;
    #endregion

    #region UIViewComponent's Method
    private void Awake()
    {
        #region 遥感
        root = transform.GetChild(0);
        joypad = GetChild("joypad", root.gameObject).gameObject;
        joypadScript = joypad.GetComponent<VariableJoystick>();
        #endregion

        #region 下方按键区
        // 捡东西
        pickupbtn = this.GetChildComponent<NovaButton>("pickup", root.gameObject);
        // Pickup raises the Talking game event instead of calling the input manager.
        pickupbtn.onClick.AddListener(() =>
        {
            Talking();
        });

        dodgebtn = this.GetChildComponent<Button>("dodge", root.gameObject);
        dodgebtn.onClick.AddListener(() =>
        {
            InputManager.Instance.DashButtonDown();
        });
        
        dodgebtnMask = this.GetChildComponent<Image>("dodgemask", dodgebtn.gameObject);
        dodgebtnIcon = GetChild("dodgeicon_enable", dodgebtn.gameObject);

        secgunbtn = this.GetChildComponent<Button>("secgun", root.gameObject);
        secgunbtn.onClick.AddListener(() =>
        {
            // 切换武器
            SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_SwitchWeapon);
            InputManager.Instance.SwitchWeaponButtonDown();
        });

        secgunAmmoSlider = this.GetChildComponent<Slider>("secgunammoslider", secgunbtn.gameObject);
        secgunAmmo = this.GetChildComponent<Text>("secgunammovalue", secgunbtn.gameObject);
        secgunIcon = this.GetChildComponent<Image>("secgunicon", secgunbtn.gameObject);

        // 射击
        shootbtn = this.GetChildComponent<NovaButton>("shoot", root.gameObject);
        // Shoot forwards the down, pressed and up pointer states to the matching input-manager
        // calls rather than acting on a single click.
        shootbtn.onPointDown = () =>
        {
            InputManager.Instance.ShootButtonDown();
        };
        shootbtn.onPointPressed = () =>
        {
            InputManager.Instance.ShootButtonPressed();
        };
        shootbtn.onPointUp = () =>
        {
            InputManager.Instance.ShootButtonUp();
        };
        #endregion
        
        #region 弹药
        ammoroot = GetChild("ammo", root.gameObject);
        ammoSlider = this.GetChildComponent<Slider>("ammoslider", ammoroot.gameObject);
        ammo = this.GetChildComponent<Text>("ammovalue", ammoroot.gameObject);
        #endregion
        
        #region 新手引导
        guide1btn = this.GetChildComponent<Button>("1/btnnext");
        guide1btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide2btn = this.GetChildComponent<Button>("2/btnnext");
        guide2btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide3btn = this.GetChildComponent<Button>("3/btnnext");
        guide3btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide4btn = this.GetChildComponent<Button>("4/btnnext");
        guide4btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide5btn = this.GetChildComponent<Button>("5/btnnext");
        guide5btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide6btn = this.GetChildComponent<Button>("6/btnnext");
        guide6btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide7selectbtn = this.GetChildComponent<Button>("7/bottom/selectbtn");
        guide7selectbtn.onClick.AddListener(() =>
        {
            Confirm();
        });

        // Cancel goes through Next, whose step-6 case closes the artifact panel, clears the input
        // block and restarts the banner. The step therefore advances with no artifact applied.
        guide7cancelbtn = this.GetChildComponent<Button>("7/bottom/cancelbtn");
        guide7cancelbtn.onClick.AddListener(() =>
        {
            Next();
        });

        var grid = GetChild("7/bottom/Grid").transform;
        for (int i = 0; i < grid.childCount; i++)
        {
            selectbtns[i] = this.GetChildComponent<Button>("base1", grid.GetChild(i));
            // Copied on each pass so every listener keeps its own index. Capturing i itself would
            // give every button the final loop value.
            int index = i;
            selectbtns[i].onClick.AddListener(() =>
            {
                Select(index);
            });
            select[i] = GetChild("select", grid.GetChild(i));
        }

        // Confirm fills in the chosen artifact's icon, name and text, then restarts this tween.
        var newartifact = GetChild("root/newartifacttips");
        newartifacttips = newartifact.GetComponent<DOTweenAnimation>();
        artifacticon = this.GetChildComponent<Image>("icon", newartifact);
        artifactname = this.GetChildComponent<Text>("name", newartifact);
        artifactinfo = this.GetChildComponent<Text>("info", newartifact);

        guide8btn = this.GetChildComponent<Button>("8/btnnext");
        guide8btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        guide9btn = this.GetChildComponent<Button>("9/btnnext");
        guide9btn.onClick.AddListener(() =>
        {
            Next();
        });
        
        #endregion
    }

    protected override void ViewBind()
    {
        base.ViewBind();
		
        this.RegisterAction(typeof(GuideViewAction).Name);
    }
    
    protected override void OnInit()
    {
        base.OnInit();
        
        // Resumes the guide at the saved step. LogoView opens this scene only when that value is
        // 0.
        guidexIndex = ES3.Load<int>("GuideIndex");
        
        // Needs at least three entries in ArtifactsList. These three become the options behind
        // selectbtns.
        artifacts.Add(ArtifactObserver.ArtifactsList[0].data);
        artifacts.Add(ArtifactObserver.ArtifactsList[1].data);
        artifacts.Add(ArtifactObserver.ArtifactsList[2].data);
    }
    #endregion

    #region Method
    // 新手引导 下一步
    private void Next()
    {
        // Each case hides the panel for the current step. Steps 0, 3 and 7 also open the next
        // panel directly and leave InputBlock as it is, while steps 2, 4, 5, 6 and 8 clear the
        // block set by OnGuideTriggerEnter. The counter rises after the switch in every case, so a
        // value above 8 matches nothing and only increments.
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        switch (guidexIndex)
        {
          case 0:
              transform.GetChild(1).gameObject.SetActive(false);
              transform.GetChild(2).gameObject.SetActive(true);
              // Step 0 reveals the joystick and step 1 enables its script, so the stick appears
              // one step before it responds.
              joypad.SetActive(true);
              break;
          case 1:
              transform.GetChild(2).gameObject.SetActive(false);
              joypadScript.enabled = true;
              break;
          case 2:
              transform.GetChild(3).gameObject.SetActive(false);
              InputManager.InputBlock = false;
              break;
          case 3:
              transform.GetChild(4).gameObject.SetActive(false);
              transform.GetChild(5).gameObject.SetActive(true);
              break;
          case 4:
              transform.GetChild(5).gameObject.SetActive(false);
              dodgebtn.gameObject.SetActive(true);
              // Reveals the dodge button and fires one dash right away as the panel closes.
              InputManager.Instance.DashButtonDown();
              InputManager.InputBlock = false;
              break;
          case 5:
              transform.GetChild(6).gameObject.SetActive(false);
              secgunbtn.gameObject.SetActive(true);
              shootbtn.gameObject.SetActive(true);
              ammoroot.SetActive(true);
              // The weapon controls and ammo readout appear together, and one shot is fired as the
              // panel closes.
              InputManager.Instance.ShootButtonDown();
              InputManager.InputBlock = false;
              MMGameEvent.Trigger("ActiveZone");
              break;
          case 6:
              transform.GetChild(7).gameObject.SetActive(false);
              InputManager.InputBlock = false;
              StartCoroutine(SingletonMonoBehaviour<AdManager>.Get().LoopPlayBanner());
              break;
          case 7:
              transform.GetChild(8).gameObject.SetActive(false);
              transform.GetChild(9).gameObject.SetActive(true);
              break;
          case 8:
              transform.GetChild(9).gameObject.SetActive(false);
              InputManager.InputBlock = false;
              // 引导关卡结束：保存步骤 9（基地引导从这里开始），关闭引导界面，经加载界面进入基地
              ES3.Save("GuideIndex", 9);
              Destroy(false);
              Singleton<LoadingManager>.Get().LoadLoadingScene("scene_colony");
              break;
        }
        guidexIndex++;
    }

    // 触发引导时
    public void OnGuideTriggerEnter()
    {
        // Input is blocked on every trigger, including steps with no panel case. It stays blocked
        // until Next or Confirm clears it.
        InputManager.InputBlock = true;
        switch (guidexIndex)
        {
            case 2: 
                transform.GetChild(3).gameObject.SetActive(true);
                break;
            case 3:
                transform.GetChild(4).gameObject.SetActive(true);
                break;
            case 5:
                transform.GetChild(6).gameObject.SetActive(true);
                MMGameEvent.Trigger("Setup");
                break;
            case 6:
                // At step 6 the weapon is stopped and the banner ad closed while the relic choice
                // is shown. Confirm, or cancel through Next, restarts the banner loop.
                GuideManager.Instance.Player.CharacterHandleWeapon.CurrentWeapon.CaseWeaponStop();
                transform.GetChild(7).gameObject.SetActive(true);
                SingletonMonoBehaviour<AdManager>.Instance.CloseBanner();
                break;
            case 7:
                transform.GetChild(8).gameObject.SetActive(true);
                break;
            // Step 4 shows nothing new. Next at step 3 already opened panel 5 and left input
            // blocked from the step 3 trigger; Next at step 4 hides the panel and unblocks input.
            case 4:
                break;
            default:
                break;
        }
    }

    // 更新捡东西
    public void UpdatePickUpButton(bool active)
    {
        pickupbtn.gameObject.SetActive(active);
    }

    // 捡东西
    private void Talking()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        MMGameEvent.Trigger("Talking");
    }

    // 开始闪避
    public void DashStart()
    {
        // Empties the cooldown mask and locks the button; UpdateDashMask refills it.
        dodgebtn.interactable = false;
        dodgebtnMask.fillAmount = 0;
        dodgebtnIcon.SetActive(false);
    }
    
    // 冲刺冷却控制
    public void UpdateDashMask(float value)
    {
        dodgebtnMask.fillAmount = value;
        // Only a full mask unlocks the button. A value of 0.5 draws half the mask and keeps the
        // button locked; 1 restores the button and its icon.
        if (value >= 1)
        {
            dodgebtn.interactable = true;
            dodgebtnIcon.SetActive(true);
        }
    }
    
    // 更新弹药
    public void UpdateAmmo(int curAmmo, int magazineSize, int maxAmmo)
    {
        // Example: 6 rounds, magazine 12 and max 48 give a half-full bar and the text 6/42, where
        // the second number is maxAmmo minus curAmmo. This is float division, so a magazineSize of
        // 0 gives infinity or NaN instead of an exception.
        ammoSlider.value = (float)curAmmo / magazineSize;
        ammo.text = curAmmo + "/" + (maxAmmo - curAmmo);
    }

    // 更新副武器弹药
    public void UpdateSecWeaponAmmo(int curAmmo, int maxAmmo)
    {
        // The bar shows the share left, so 3 of 10 gives 0.3. The text shows only the current
        // count.
        secgunAmmoSlider.value = (float) curAmmo / maxAmmo;
        secgunAmmo.text = curAmmo.ToString();
    }
    
    // 更新副武器
    public void UpdateSecWeapon(bool active, Sprite icon, int curAmmo, int maxAmmo)
    {
        this.secgunbtn.gameObject.SetActive(active);

        // When the button is hidden, the slider, text and icon keep their previous values.
        if (active)
        {
            secgunAmmoSlider.value = (float) curAmmo / maxAmmo;
            secgunAmmo.text = curAmmo.ToString();
            secgunIcon.sprite = icon;
        }
    }

    private void Select(int index)
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // Clicking the current option again does nothing further. Because artifactIndex starts at
        // 0, a first click on option 0 also stops here and leaves the highlights unchanged.
        if (artifactIndex == index)
        {
            return;
        }
        
        artifactIndex = index;
        // Leaves exactly one highlight on, the one at the new index.
        for (int i = 0; i < select.Length; i++)
        {
            select[i].SetActive(i == artifactIndex);
        }
    }

    private void Confirm()
    {
        SoundManager.Instance.PlaySound(Audio_Type_Enum.Audio_Type_UI_Click);
        // Applies the chosen artifact by raising a Use event and calling Pick, then shows its
        // details in the tips panel.
        MMArtifactEvent.Trigger(MMArtifactEventType.Use, artifacts[artifactIndex]);
        artifacts[artifactIndex].Pick();
        newartifacttips.DORestart();
        artifacticon.sprite = artifacts[artifactIndex].Icon;
        artifactname.text = artifacts[artifactIndex].ItemName;
        artifactinfo.text = artifacts[artifactIndex].ShortDescription;
        InputManager.InputBlock = false;
        // Closes panel 7 and advances the step here instead of calling Next, repeating what Next
        // does at step 6.
        transform.GetChild(7).gameObject.SetActive(false);
        guidexIndex++;
        StartCoroutine(SingletonMonoBehaviour<AdManager>.Get().LoopPlayBanner());
    }
    #endregion
}
