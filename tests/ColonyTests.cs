using System;
using System.Linq;
using DG.Tweening;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ColonyTests : GameTest
{
    /// <summary>
    /// Filled by BuildColony; index i holds hero i + 1, the same zero-based position
    /// Datas.CharacterUnlock and Datas.CharacterLv use.
    /// </summary>
    TalkingObjectCharacter[] roots = new TalkingObjectCharacter[5];
    TalkingObjectNpc[] npcs;
    Transform guide;
    Transform title;
    CinemachineCameraController cameraController;

    // Saves, the first scene with a kept GameManager, then scene_colony with what the scene holds.
    ColonyManager StartColony(int characterId = 1, int spaceEssence = 0, Action saves = null, params int[] unlocked)
    {
        // App starts before the saves run so the test's values overwrite its defaults, and all
        // saves land before scene_colony loads and reads them.
        BuildFirstScene();
        Singleton<App>.Get().Start();
        saves?.Invoke();
        ES3.Save(Datas.CharacterId, characterId);
        ES3.Save(Datas.SpaceEssence, spaceEssence);
        foreach (int i in unlocked)
            ES3.Save(Datas.CharacterUnlock[i], true);
        // The GameManager is made and a frame run before the scene load, so it exists when
        // ColonyManager starts.
        new GameObject("GameManager").AddComponent<GameManager>();
        EngineHost.Frame();

        EngineHost.AddScene("scene_colony", BuildColony);
        Singleton<LoadingManager>.Get().curSceneName = "scene_colony";
        SceneManager.LoadScene("scene_colony");
        EngineHost.Frame();
        return ColonyManager.Instance;
    }

    static GameObject Make(string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    // Hero prefabs (kept under an inactive holder), their CharacterRoot entries, NPCs, spawn point, Guide, Portal, camera.
    void BuildColony()
    {
        Character[] heroPrefabs = new Character[5];
        GameObject prefabs = new GameObject("Prefabs");
        // An inactive holder keeps the prefabs out of the scene's live objects, which is why one
        // Character is found after a hero swap.
        prefabs.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            // WeaponIcons are picked by level: level 2 shows "weapon2".
            CharacterData data = new CharacterData { ID = (i + 1).ToString(), Name = "hero" + (i + 1), hp = 3, armor = 1, attack = 2,
                WeaponIcons = Enumerable.Range(1, 5).Select(n => new Sprite { name = "weapon" + n }).ToArray() };
            GameObject hero = new GameObject("prefab_hero_" + (i + 1));
            hero.transform.SetParent(prefabs.transform);
            hero.AddComponent<BoxCollider2D>();
            heroPrefabs[i] = hero.AddComponent<Character>();
            heroPrefabs[i].CharacterType = Character.CharacterTypes.Player;
            heroPrefabs[i].Data = data;
            // Roots stand in a row at x = -20, -16, ..., -4, y = 20, well away from the spawn
            // point.
            roots[i] = Make("CharacterRoot" + (i + 1), -20 + 4 * i, 20).AddComponent<TalkingObjectCharacter>();
            roots[i].data = data;
            roots[i].animator = roots[i].gameObject.AddComponent<Animator>();
            // Disabled here; the manager enables it only for unlocked heroes other than the one in
            // play.
            roots[i].animator.enabled = false;
        }
        // npc3 (index 1) sits at (2, 7), 4 units above the spawn point; the rest are far off at x
        // = 40 + 10 * i. Index 0 offers the free SpaceEssence ad, indices 2 to 7 open the shops in
        // test order.
        npcs = new[] { "1", "3", "2", "4", "8", "9", "11", "12" }.Select((id, i) => Make("npc" + id, i == 1 ? 2 : 40 + 10 * i, i == 1 ? 7 : 0).AddComponent<TalkingObjectNpc>()).ToArray();
        foreach (TalkingObjectNpc npc in npcs)
            npc.data = new NpcData { ID = npc.name.Substring(3), TalkingContent = new[] { "line0", "line1" } };
        title = new GameObject("title").transform;
        title.gameObject.AddComponent<DOTweenAnimation>().autoPlay = false;
        title.gameObject.SetActive(false);
        // NpcTitle on npc3 toggles this child by the hero's distance: shown at 4.9 units, hidden
        // at 5.1.
        title.SetParent(npcs[1].transform);
        npcs[1].gameObject.AddComponent<NpcTitle>();

        cameraController = new GameObject("Camera").AddComponent<CinemachineCameraController>();
        GameObject managerObject = new GameObject("ColonyManager");
        // The camera uses this box as its confiner.
        managerObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        ColonyManager manager = managerObject.AddComponent<ColonyManager>();
        manager.PlayerPrefabs = heroPrefabs;
        manager.CharacterRoot = roots;
        manager.InitialSpawnPoint = Make("SpawnPoint", 2, 3).AddComponent<CheckPoint>();
        manager.Guide = guide = new GameObject("Guide").transform;
        // Straight above the spawn point, so the guide starts at 90 degrees; with the hero at (12,
        // 13) it points left, 180 degrees.
        manager.Portal = Make("Portal", 2, 13).transform;
    }

    /// <summary>
    /// Read anew each time, because selecting a hero replaces Players[0].
    /// </summary>
    static Character Hero => ColonyManager.Instance.Players[0];

    static T Open<T>() where T : BaseView => Object.FindObjectOfType<T>();

    static T Child<T>(Component view, string path) where T : Component => view.transform.Find(path).GetComponent<T>();

    static string Coin => Child<Text>(Open<ColonyView>(), "topright/coin/coinvalue").text;

    static void Talk(TalkingObject talker)
    {
        Touch(talker, Hero);
        Click(Open<ColonyView>(), "bottomright/pickup");
        // Leaving again hides the talk button, so the next Talk starts from the same state.
        Touch(talker, Hero, false);
    }

    /// <summary>
    /// Counts every call ever recorded, so tests compare against a count taken before acting.
    /// </summary>
    static int RewardAdsPlayed => AndroidJavaObject.Calls.Count(c => c.Member == "PlayRewardVideo");

    [Fact]
    public void HubStartSpawnsSavedHeroAndGuideFollowsIt()
    {
        ColonyManager colony = StartColony(2, 0, null, 2);

        // A new day resets the free ad views to 3.
        Assert.Equal(3, ES3.Load<int>(Datas.FreeSpaceEssenceTimes));
        Assert.Equal(DateTime.Now.DayOfYear, ES3.Load<int>(Datas.FreeSpaceEssenceDay));
        Assert.NotNull(Open<ColonyView>());

        Assert.Equal("prefab_hero_2", Assert.Single(colony.Players).name);
        Assert.Equal(new Vector3(2, 3, 0), Hero.transform.position);
        Assert.Same(Hero.transform, cameraController.TargetTransform);
        Assert.Same(colony.GetComponent<BoxCollider>(), cameraController.Confiner);

        Assert.False(roots[1].gameObject.activeSelf);
        Assert.True(roots[0].gameObject.activeSelf);
        Assert.Equal(new[] { true, false, true, false, false }, roots.Select(r => r.animator.enabled));

        // The guide floats 0.7 above the hero and turns toward the portal.
        Assert.Equal(new Vector3(2, 3.7f, 0), guide.position);
        Assert.Equal(90f, guide.localEulerAngles.z, 3);
        Hero.transform.position = new Vector3(12, 13, 0);
        EngineHost.Frame();
        Assert.Equal(new Vector3(12, 13.7f, 0), guide.position);
        Assert.Equal(180f, guide.localEulerAngles.z, 3);
    }

    [Fact]
    public void ColonyScreenShowsCoinsAndDash()
    {
        StartColony(1, 1234);
        ColonyView view = Open<ColonyView>();
        UINotify notify = Singleton<UINotify>.Get();

        Assert.Equal("1234", Coin);
        notify.SendNotification(UIEvent.UpdateCoin, 99);
        Assert.Equal("99", Coin);

        Button dodge = Child<Button>(view, "bottomright/dodge");
        dodge.onClick.Invoke();
        Assert.Equal(InputManager.ButtonStates.ButtonDown, InputManager.Instance.DashButton.State);
        notify.SendNotification(UIEvent.DashStart);
        Assert.False(dodge.interactable);
        notify.SendNotification(UIEvent.UpdateDashMask, 0.5f);
        Assert.False(dodge.interactable);
        notify.SendNotification(UIEvent.UpdateDashMask, 1f);
        Assert.True(dodge.interactable);
        Assert.True(Shown(view, "bottomright/dodge/dodgeicon_enable"));
    }

    [Fact]
    public void GuideZoneThenCameraMoveToThePortalAndBackToTheHero()
    {
        StartColony(1, 0, () => ES3.Save(Datas.GuideIndex, 9));
        ColonyView view = Open<ColonyView>();
        Func<string, bool> shown = page => Shown(view, "guide/" + page);
        Touch(Make("GuideZone", 2, 5).AddComponent<GuideTrigger>(), Hero);
        Assert.True(shown("1") && InputManager.InputBlock);
        Click(view, "guide/1/btnnext");
        Assert.True(shown("2") && !shown("1"));
        Click(view, "guide/2/btnnext");
        Assert.True(shown("3") && !shown("2"));
        Assert.False(cameraController.FollowsTarget);
        EngineHost.Frames(30);
        // The camera pan to the portal lasts more than 30 frames and at most 61.
        Assert.True(shown("3") && cameraController.transform.position.y < 13);
        EngineHost.Frames(31);
        Assert.Equal(new Vector3(2, 13, 0), cameraController.transform.position);
        Assert.True(shown("4") && !shown("3"));
        Click(view, "guide/4/btnnext");
        Assert.False(shown("4") || InputManager.InputBlock);
        Assert.True(cameraController.FollowsTarget);
        EngineHost.Frame();
        Assert.Equal(Hero.transform.position, cameraController.transform.position);
        // Finishing the four pages moves GuideIndex from 9 to 12.
        Assert.Equal(12, ES3.Load<int>(Datas.GuideIndex));
    }

    [Fact]
    public void TalkButtonShowsAtATalkerAndTalksOnlyThere()
    {
        StartColony();
        ColonyView view = Open<ColonyView>();
        Assert.False(Shown(view, "bottomright/pickup"));
        Touch(npcs[1], Hero);
        Assert.True(Shown(view, "bottomright/pickup"));
        Touch(npcs[1], Hero, false);
        Assert.False(Shown(view, "bottomright/pickup"));
        MoreMountains.Tools.MMGameEvent.Trigger("Talking");
        Assert.Null(Open<TalkingView>());
        Talk(npcs[1]);
        Assert.NotNull(Open<TalkingView>());
    }

    [Fact]
    public void HeroRosterUnlocksUpgradesAndSelects()
    {
        StartColony(1, 7999);
        Talk(roots[2]);
        CharacterView view = Open<CharacterView>();
        Assert.Equal("hero3", Child<Text>(view, "top/name").text);
        Assert.False(Shown(view, "bottomright/selectbtn"));

        // Selecting a locked hero and unlocking without enough SpaceEssence change nothing.
        Click(view, "bottomright/selectbtn");
        Click(view, "bottomright/unlockbtn");
        Assert.Equal("prefab_hero_1", Hero.name);
        Assert.Equal(7999, ES3.Load<int>(Datas.SpaceEssence));
        Assert.False(ES3.Load<bool>(Datas.CharacterUnlock[2]));
        Assert.False(roots[2].animator.enabled);

        ES3.Save(Datas.SpaceEssence, 10000);
        view.Destroy();
        Talk(roots[2]);
        view = Open<CharacterView>();
        Click(view, "bottomright/unlockbtn");
        // Unlocking costs 8000: 7999 is refused, 10000 leaves 2000.
        Assert.Equal(2000, ES3.Load<int>(Datas.SpaceEssence));
        Assert.True(ES3.Load<bool>(Datas.CharacterUnlock[2]));
        Assert.Equal("2000", Coin);
        Assert.True(roots[2].animator.enabled);

        Click(view, "bottomright/upgradebtn");
        // Level 1 to 2 costs 2000.
        Assert.Equal(0, ES3.Load<int>(Datas.SpaceEssence));
        Assert.Equal(2, ES3.Load<int>(Datas.CharacterLv[2]));
        Assert.Equal("weapon2", Child<Image>(view, "top/weaponicon").sprite.name);

        Hero.transform.position = new Vector3(5, 6, 0);
        Click(view, "bottomright/selectbtn");
        Assert.Equal("prefab_hero_3", Hero.name);
        // The new hero takes the old one's place, not the spawn point.
        Assert.Equal(new Vector3(5, 6, 0), Hero.transform.position);
        Assert.Equal(3, ES3.Load<int>(Datas.CharacterId));
        Assert.False(roots[2].gameObject.activeSelf);
        Assert.True(roots[0].gameObject.activeSelf);
        EngineHost.Frame();
        Assert.Single(Object.FindObjectsOfType<Character>());
        Assert.Same(Hero.transform, cameraController.TargetTransform);
    }

    [Fact]
    public void UpgradeStopsAtLevelFive()
    {
        // CharacterLv[0] is hero1, shown from its root while hero2 is in play.
        StartColony(2, 50000, () => ES3.Save(Datas.CharacterLv[0], 4));
        Talk(roots[0]);
        CharacterView view = Open<CharacterView>();
        Click(view, "bottomright/upgradebtn");
        Assert.Equal(5, ES3.Load<int>(Datas.CharacterLv[0]));
        // Level 4 to 5 costs 20000; level 5 is the cap, so the button hides and further clicks do
        // nothing.
        Assert.Equal(30000, ES3.Load<int>(Datas.SpaceEssence));
        Assert.False(Shown(view, "bottomright/upgradebtn"));

        Click(view, "bottomright/upgradebtn");
        Assert.Equal(5, ES3.Load<int>(Datas.CharacterLv[0]));
        Assert.Equal(30000, ES3.Load<int>(Datas.SpaceEssence));
    }

    [Fact]
    public void NpcTalksInTurnOpensShopsAndShowsTitleNearby()
    {
        StartColony();
        Canvas colonyCanvas = Open<ColonyView>().GetComponent<Canvas>();
        // The talker cycles through its lines and wraps back to the first.
        foreach (string line in new[] { "line0", "line1", "line0" })
        {
            Talk(npcs[1]);
            TalkingView talking = Open<TalkingView>();
            Assert.Equal(line, Child<Text>(talking, "text").text);
            Assert.False(colonyCanvas.enabled);
            Click(talking, "btnnext");
            Assert.Null(Open<TalkingView>());
            Assert.True(colonyCanvas.enabled);
        }

        string[] shops = { "temporaryweaponupgrade", "extraartifact", "temporaryweapon", "temporaryartifact", "temporaryartifactupgrade", "extraproperty" };
        for (int i = 0; i < shops.Length; i++)
        {
            Talk(npcs[i + 2]);
            Assert.True(Shown(Singleton<UIManager>.Get().CanvasRoot, "prefab_ui_" + shops[i] + "panel"), shops[i]);
        }

        EngineHost.Frame();
        Assert.True(title.gameObject.activeSelf);
        Hero.transform.position = new Vector3(2, 1.9f, 0);
        EngineHost.Frame();
        Assert.False(title.gameObject.activeSelf);
        Hero.transform.position = new Vector3(2, 2.1f, 0);
        EngineHost.Frame();
        Assert.True(title.gameObject.activeSelf);
    }

    [Fact]
    public void FreeSpaceEssenceAdPaysOnlyWhenPlayedAndWhileViewsRemain()
    {
        StartColony(1, 1200, () =>
        {
            ES3.Save(Datas.FreeSpaceEssenceDay, DateTime.Now.DayOfYear);
            ES3.Save(Datas.FreeSpaceEssenceTimes, 1);
        });
        int played = RewardAdsPlayed;
        Talk(npcs[0]);
        Assert.Equal("1/3", Child<Text>(Open<SubView>(), "icon/times").text);
        Assert.True(InputManager.InputBlock);
        Click(Open<SubView>(), "btns/confirmbtn");
        Assert.False(InputManager.InputBlock);
        Assert.Equal(played + 1, RewardAdsPlayed);
        Assert.Equal(1200, ES3.Load<int>(Datas.SpaceEssence));

        SingletonMonoBehaviour<AdManager>.Get().OnAdPlayed();
        // One played ad pays 500 and uses one of the day's views.
        Assert.Equal(1700, ES3.Load<int>(Datas.SpaceEssence));
        Assert.Equal(0, ES3.Load<int>(Datas.FreeSpaceEssenceTimes));
        Assert.Equal("1700", Coin);

        Talk(npcs[0]);
        Assert.Equal("0/3", Child<Text>(Open<SubView>(), "icon/times").text);
        // With 0/3 left, confirming plays no ad.
        Click(Open<SubView>(), "btns/confirmbtn");
        Talk(npcs[0]);
        Click(Open<SubView>(), "btns/cancelbtn");
        Assert.Null(Open<SubView>());
        Assert.False(InputManager.InputBlock);
        Assert.Equal(played + 1, RewardAdsPlayed);
        Assert.Equal(1700, ES3.Load<int>(Datas.SpaceEssence));
    }
}
