using System.Linq;
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The tutorial level (GuideManager), the guide screen's steps and its trigger zones.
public class GuideTests : GameTest
{
    Transform[] coinPrefabs = new Transform[4];
    CheckPoint spawnPoint;
    CinemachineCameraController cameraController;
    Health enemy;

    // First launch, then scene_guide with what the scene holds.
    GuideView StartGuide(int guideIndex = 0)
    {
        BuildFirstScene();
        Singleton<App>.Get().Start();
        ES3.Save(Datas.CG, true);
        ES3.Save(Datas.GuideIndex, guideIndex);
        InputManager.InputBlock = false;
        EngineHost.AddScene("scene_guide", BuildGuide);
        SceneManager.LoadScene("scene_guide");
        EngineHost.Frames(2);
        return Object.FindObjectOfType<GuideView>();
    }

    // Hero (gun, dash, relic totals) and coins kept under an inactive holder, spawn point, camera, an enemy, GuideManager.
    void BuildGuide()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject hero = new GameObject("prefab_hero_1");
        hero.transform.SetParent(prefabs.transform);
        Character character = hero.AddComponent<Character>();
        character.CharacterType = Character.CharacterTypes.Player;
        hero.AddComponent<BoxCollider2D>();
        hero.AddComponent<CharacterArtifact>();
        hero.AddComponent<CharacterDash2D>();
        GameObject gun = new GameObject("Gun");
        gun.transform.SetParent(hero.transform);
        gun.AddComponent<Weapon>().MagazineSize = 12;
        hero.AddComponent<CharacterHandleWeapon>().InitialWeapon = gun.GetComponent<Weapon>();
        for (int i = 0; i < 4; i++)
        {
            coinPrefabs[i] = new GameObject("coin" + GameConstants.Coin_Values[i]).transform;
            coinPrefabs[i].SetParent(prefabs.transform);
        }

        spawnPoint = new GameObject("SpawnPoint").AddComponent<CheckPoint>();
        spawnPoint.transform.position = new Vector3(4, -2, 0);
        cameraController = new GameObject("Camera").AddComponent<CinemachineCameraController>();
        GameObject foe = new GameObject("Enemy");
        foe.transform.position = new Vector3(10, 5, 0);
        foe.AddComponent<Character>();
        enemy = foe.AddComponent<Health>();

        GameObject manager = new GameObject("GuideManager");
        manager.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
        GuideManager guide = manager.AddComponent<GuideManager>();
        guide.PlayerPrefab = character;
        guide.InitialSpawnPoint = spawnPoint;
        guide.CoinPrefabs = coinPrefabs;
    }

    static Character Hero => GuideManager.Instance.Player;

    // The hero walks into the level's next trigger zone, as physics reports it.
    static GuideTrigger Trigger()
    {
        GuideTrigger zone = new GameObject("GuideZone").AddComponent<GuideTrigger>();
        Touch(zone, Hero);
        return zone;
    }

    // Frames through the loading scene until it has brought in the next one.
    static string Loaded()
    {
        EngineHost.Frame();
        Assert.Equal("scene_loading", SceneManager.GetActiveScene().name);
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name == "scene_loading"; i++)
            EngineHost.Frame(0.1f);
        return SceneManager.GetActiveScene().name;
    }

    static int Banner(string member) => AndroidJavaObject.Calls.Count(c => c.Member == member);

    [Fact]
    public void GuideStartOpensScreenSpawnsHeroAtSpawnPointAndDropsCoins()
    {
        GuideView view = StartGuide();

        Assert.NotNull(view);
        Assert.StartsWith("prefab_hero_1", Hero.name);
        Assert.True(Hero.gameObject.activeInHierarchy);
        Assert.Equal(new Vector3(4, -2, 0), Hero.transform.position);
        Assert.Same(Hero.transform, cameraController.TargetTransform);
        Assert.True(cameraController.FollowsTarget);
        Assert.Same(GuideManager.Instance.GetComponent<BoxCollider>(), cameraController.Confiner);
        EngineHost.Frame();
        Assert.Equal(new Vector3(4, -2, 0), cameraController.transform.position);

        // An enemy dying in the tutorial drops 150 in coins: 9 x 16, 1 x 4, 2 x 1, above and around it.
        enemy.Kill();
        Transform[] coins = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("coin") && t.gameObject.activeInHierarchy).ToArray();
        int[] values = coins.Select(c => int.Parse(new string(c.name.Skip(4).TakeWhile(char.IsDigit).ToArray()))).ToArray();
        Assert.Equal(new[] { 1, 1, 4, 16, 16, 16, 16, 16, 16, 16, 16, 16 }, values.OrderBy(v => v));
        Assert.All(coins, c => Assert.True(c.position.y >= 5 && Mathf.Abs(c.position.x - 10) <= 3 && c.position.y <= 8));
    }

    [Fact]
    public void GuideLevelRunsThroughItsZonesAndButtonsThenSavesStep9AndGoesToTheColony()
    {
        GuideView view = StartGuide();
        UINotify notify = Singleton<UINotify>.Get();
        Assert.True(Shown(view, "1") && !Shown(view, "joypad"));

        Click(view, "1/btnnext");
        Assert.True(!Shown(view, "1") && Shown(view, "2") && Shown(view, "joypad"));
        Assert.False(Part(view, "joypad").GetComponent<VariableJoystick>().enabled);
        Click(view, "2/btnnext");
        Assert.False(Shown(view, "2"));
        Assert.True(Part(view, "joypad").GetComponent<VariableJoystick>().enabled);

        GuideTrigger zone = Trigger();
        Assert.True(Shown(view, "3") && InputManager.InputBlock);
        Click(view, "3/btnnext");
        Assert.False(Shown(view, "3") || InputManager.InputBlock);
        Touch(zone, Hero);
        Assert.False(Shown(view, "3") || InputManager.InputBlock);

        // Dash step: panel 4, then 5; its Next reveals the dash button and the hero dashes once.
        Trigger();
        Click(view, "4/btnnext");
        Assert.True(!Shown(view, "4") && Shown(view, "5") && !Shown(view, "dodge"));
        Assert.True(InputManager.InputBlock);
        Click(view, "5/btnnext");
        Assert.True(Shown(view, "dodge") && !InputManager.InputBlock);
        Vector3 before = Hero.transform.position;
        EngineHost.Frame();
        Assert.NotEqual(before, Hero.transform.position);
        Button dodge = Part(view, "dodge").GetComponent<Button>();
        Assert.False(dodge.interactable || Shown(view, "dodgeicon_enable"));
        EngineHost.Frames(70);
        Assert.True(dodge.interactable && Shown(view, "dodgeicon_enable"));
        Assert.Equal(1f, Part(view, "dodgemask").GetComponent<Image>().fillAmount);

        // Shoot step: panel 6; its Next reveals shoot, second weapon and ammo, and fires one shot.
        Trigger();
        Assert.True(Shown(view, "6") && InputManager.InputBlock);
        Click(view, "6/btnnext");
        Assert.True(!Shown(view, "6") && Shown(view, "shoot") && Shown(view, "secgun") && Shown(view, "ammo"));
        Assert.False(InputManager.InputBlock);
        EngineHost.Frames(3);
        Assert.Equal("11/0", Label(view, "ammovalue"));
        Assert.Equal(11f / 12f, Part(view, "ammoslider").GetComponent<Slider>().value, 3);

        // The pick-up button and the second weapon follow the same updates as the game screen.
        notify.SendNotification(UIEvent.UpdatePickUpButton, true);
        Assert.True(Shown(view, "pickup"));
        notify.SendNotification(UIEvent.UpdatePickUpButton, false);
        Assert.False(Shown(view, "pickup"));
        Sprite icon = new Sprite { name = "weapon_08" };
        notify.SendNotification(UIEvent.UpdateSecondWeapon, new object[] { true, icon, 5, 20 });
        Assert.Same(icon, Part(view, "secgunicon").GetComponent<Image>().sprite);
        Assert.Equal("5", Label(view, "secgunammovalue"));
        notify.SendNotification(UIEvent.UpdateSecondWeaponAmmo, 4, 20);
        Assert.Equal("4", Label(view, "secgunammovalue"));
        Assert.Equal(0.2f, Part(view, "secgunammoslider").GetComponent<Slider>().value, 3);
        notify.SendNotification(UIEvent.UpdateSecondWeapon, new object[] { false, null, 0, 0 });
        Assert.False(Shown(view, "secgun"));

        // Skipping the relic choice, then the last two panels.
        Trigger();
        Click(view, "7/bottom/cancelbtn");
        Assert.False(Shown(view, "7") || InputManager.InputBlock);
        Trigger();
        Click(view, "8/btnnext");
        Assert.True(!Shown(view, "8") && Shown(view, "9"));
        Click(view, "9/btnnext");
        Assert.False(Shown(view, "9") || InputManager.InputBlock);

        // The end: step 9 is saved and the loading screen brings in the colony with the guide screen closed, as the next launch's logo start does.
        Assert.Equal(9, ES3.Load<int>(Datas.GuideIndex));
        Assert.Equal("scene_colony", Loaded());
        Assert.Null(Singleton<UIManager>.Get().CanvasRoot.Find("prefab_ui_guidepanel"));
        Click(Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Logo), "start/startbtn");
        Assert.Equal("scene_colony", Loaded());
    }

    [Fact]
    public void RelicStepStopsWeaponClosesBannerAndGrantsTheChosenRelic()
    {
        // From the shoot step: its Next fires the gun, which keeps firing while the button is held.
        GuideView view = StartGuide(5);
        Trigger();
        Click(view, "6/btnnext");
        EngineHost.Frames(3);
        string ammo = Label(view, "ammovalue");
        int closed = Banner("CloseBanner");

        Trigger();
        Assert.True(Shown(view, "7") && InputManager.InputBlock);
        Assert.Equal(closed + 1, Banner("CloseBanner"));
        EngineHost.Frames(60);
        Assert.Equal(ammo, Label(view, "ammovalue"));

        Click(view, "7/bottom/Grid/artifact2/base1");
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => Shown(view, "artifact" + i + "/select")));
        int played = Banner("PlayBanner");
        Click(view, "7/bottom/selectbtn");

        ArtifactData relic = ArtifactObserver.ArtifactsList[1].data;
        Assert.Same(relic, Assert.Single(ArtifactManager.Get().Content));
        Assert.Equal(0.1f, Hero.CharacterArtifact.AttackSpeed, 3);
        Assert.Equal(relic.ItemName, Label(view, "newartifacttips/name"));
        Assert.Equal(relic.ShortDescription, Label(view, "newartifacttips/info"));
        Assert.False(Shown(view, "7") || InputManager.InputBlock);
        Assert.True(Banner("PlayBanner") > played);

        // The step moved on: the next trigger opens panel 8.
        Trigger();
        Assert.True(Shown(view, "8"));
    }

    [Fact]
    public void ConfirmWithNothingTappedGrantsTheHighlightedFirstRelicOnce()
    {
        // A resumed tutorial: the saved step 6 makes the first trigger open the relic choice.
        GuideView view = StartGuide(6);
        Trigger();
        Assert.True(Shown(view, "7") && Shown(view, "artifact1/select"));

        // Tapping the relic already highlighted changes nothing; confirming grants it once (Use, then Pick finds it held).
        Click(view, "7/bottom/Grid/artifact1/base1");
        Assert.Equal(new[] { true, false, false }, new[] { 1, 2, 3 }.Select(i => Shown(view, "artifact" + i + "/select")));
        Click(view, "7/bottom/selectbtn");

        Assert.Same(ArtifactObserver.ArtifactsList[0].data, Assert.Single(ArtifactManager.Get().Content));
        Assert.Equal(0.1f, Hero.CharacterArtifact.Damage, 3);
        Assert.Single(Hero.GetComponentsInChildren<Artifact>());
    }
}
