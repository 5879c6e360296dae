/*
 * Checks the colony's upgrade screens: each buys with SpaceEssence or a rewarded ad, writes the
 * result to ES3, and NewGame then turns those saved upgrades into what the next run starts with.
 * Views are destroyed and opened again so the reopened screen shows state read back from ES3. Ads
 * complete only through AdManager.OnAdPlayed, and AdsAsked counts the recorded PlayRewardVideo
 * calls to prove that a spent daily ad asks for no video. StartRun builds a minimal scene_game
 * whose LevelManager spawns a hero, so the upgrades can be read off the spawned character.
 */
using System;
using System.Linq;
using MoreMountains.TopDownEngine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The colony upgrade screens and what they give the next run.
public class UpgradeTests : GameTest
{
    /// <summary>
    /// The daily ad keys hold a day of the year, compared with this.
    /// </summary>
    static readonly int Today = DateTime.Now.DayOfYear;
    /// <summary>
    /// Always a different day in 1 to 365: day 365 gives 1, day 366 gives 2, any other day d gives
    /// d + 1.
    /// </summary>
    static readonly int OtherDay = Today % 365 + 1;

    public UpgradeTests()
    {
        // Every test starts from the first scene with the app started.
        BuildFirstScene();
        Singleton<App>.Get().Start();
    }

    static BaseView Open(UI_Type_Enum type) => Singleton<UIManager>.Get().CreateView(type);

    static int AdsAsked() => AndroidJavaObject.Calls.Count(c => c.Member == "PlayRewardVideo");

    // What TilemapManager.Awake does at a new game's first floor.
    static void NewGame()
    {
        GameManager.NewGame = true;
        var holder = new GameObject("TilemapManager");
        // Inactive so AddComponent runs no Awake; only the Reset below applies the new-game
        // grants.
        holder.SetActive(false);
        holder.AddComponent<TilemapManager>().Reset();
    }

    // scene_game with a hero holding a 10-round gun; TilemapManager's part (LevelManager.Initialization) done by hand.
    static Character StartRun()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("GamePool").AddComponent<SpawnPool>().poolName = "GamePool";
        var prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the hero template from starting; LevelManager spawns the copy
        // returned below.
        prefabs.SetActive(false);
        var hero = new GameObject("Hero");
        hero.transform.SetParent(prefabs.transform);
        var character = hero.AddComponent<Character>();
        character.CharacterType = Character.CharacterTypes.Player;
        var health = hero.AddComponent<Health>();
        // Base 6 health and 2 armor, which the property test raises by one each.
        health.InitialHealth = health.MaximumHealth = 6;
        health.InitialArmor = health.MaximumArmor = 2;
        hero.AddComponent<CharacterArtifact>();
        var gun = new GameObject("Gun");
        gun.transform.SetParent(hero.transform);
        // A 10-round magazine, which the 20% magazine upgrade raises to 12.
        gun.AddComponent<Weapon>().MagazineSize = 10;
        hero.AddComponent<CharacterHandleWeapon>().InitialWeapon = gun.GetComponent<Weapon>();
        var level = new GameObject("LevelManager");
        level.AddComponent<BoxCollider>();
        level.AddComponent<LevelManager>().PlayerPrefabs = new[] { character };
        var spawn = new GameObject("SpawnPoint").AddComponent<CheckPoint>();
        spawn.transform.position = new Vector3(5, 5, 0);
        // A frame lets the managers and LevelManager start before the spawn.
        EngineHost.Frame();
        LevelManager.Instance.Initialization(new Vector3(20, 20, 0), Vector3.zero, spawn);
        // A second frame lets the spawned hero initialize before its values are read.
        EngineHost.Frame();
        return LevelManager.Instance.Players[0];
    }

    [Fact]
    public void RelicShrineTakesDonationsAndOneAdADayAndGrantsRelicsAtANewGame()
    {
        ES3.Save(Datas.SpaceEssence, 4500);
        BaseView view = Open(UI_Type_Enum.E_ExtraArtifact);
        Click(view, "bottom/donatebtn");
        Click(view, "bottom/donatebtn");
        // Worked: 4500 pays two donations of 2000 and leaves 500, below the price of a third.
        Click(view, "bottom/donatebtn"); // 500 left: too little
        Assert.Equal(500, ES3.Load<int>(Datas.SpaceEssence));
        // Each paid donation adds 10 to the progress.
        Assert.Equal(20, ES3.Load<int>(Datas.ExtraArtifactProgress));
        // Worked: 20 of a 200 bar is 0.1.
        Assert.Equal(0.1f, Part(view, "bottom/slider").GetComponent<Slider>().value, 3);
        Assert.Equal("20", Label(view, "bottom/donate/num"));
        // At 20 the p0 mark shows unlocked while p25 does not.
        Assert.Equal(UIConstants.Color_UI_ArtifactDonate_Text_Unlock, Part(view, "bottom/progress/p0").GetComponent<Image>().color);
        Assert.Equal(UIConstants.Color_UI_ArtifactDonate_Text_Lock, Part(view, "bottom/progress/p25").GetComponent<Image>().color);

        // The ad rewards only when it completes, once a day.
        Click(view, "bottom/adbtn");
        Assert.Equal(20, ES3.Load<int>(Datas.ExtraArtifactProgress));
        AdManager.Get().OnAdPlayed();
        // The completed ad adds 12, taking 20 to 32, and stores today's day.
        Assert.Equal(32, ES3.Load<int>(Datas.ExtraArtifactProgress));
        Assert.Equal(Today, ES3.Load<int>(Datas.ExtraArtifactDonateAd));
        Assert.True(Shown(view, "bottom/admask"));
        Assert.Equal(UIConstants.Color_UI_ArtifactDonate_Frame_Unlock, Part(view, "bottom/item1/frame1").GetComponent<Image>().color);
        int asked = AdsAsked();
        // A second ad the same day asks for no video.
        Click(view, "bottom/adbtn");
        Assert.Equal(asked, AdsAsked());

        // Next day: the ad is offered again.
        ES3.Save(Datas.ExtraArtifactDonateAd, OtherDay);
        view.Destroy();
        view = Open(UI_Type_Enum.E_ExtraArtifact);
        Assert.True(Shown(view, "bottom/adbtn/redpoint"));
        Assert.False(Shown(view, "bottom/admask"));
        Click(view, "bottom/adbtn");
        AdManager.Get().OnAdPlayed();
        Assert.Equal(44, ES3.Load<int>(Datas.ExtraArtifactProgress));

        // The bar stops at 200 and a full bar takes no more.
        ES3.Save(Datas.ExtraArtifactProgress, 195);
        ES3.Save(Datas.SpaceEssence, 5000);
        view.Destroy();
        view = Open(UI_Type_Enum.E_ExtraArtifact);
        Click(view, "bottom/donatebtn");
        // Worked: 195 plus a donation of 10 stops at 200, not 205.
        Assert.Equal(200, ES3.Load<int>(Datas.ExtraArtifactProgress));
        Assert.False(Shown(view, "bottom/donatebtn"));
        Click(view, "bottom/donatebtn");
        // Only the first donation was charged: 5000 - 2000 = 3000.
        Assert.Equal(3000, ES3.Load<int>(Datas.SpaceEssence));

        NewGame();
        // With the bar full, the new game writes these three relics to the run's artifact list.
        Assert.Equal(new[] { 73, 74, 75 }, ES3.Load<int[]>(Datas.ArtifactList));
    }

    [Fact]
    public void PropertyUpgradesCostBaseTimesLevelSquaredAndRaiseTheNextRunsHero()
    {
        // Exactly the four purchases below: armor 600, health 800, magazine 400 and then 400 * 2²
        // = 1600.
        ES3.Save(Datas.SpaceEssence, 600 + 800 + 400 + 1600);
        BaseView view = Open(UI_Type_Enum.E_ExtraProperty);
        Click(view, "bottom/armor/buybtn");
        Click(view, "bottom/health/buybtn");
        Click(view, "bottom/magazine/buybtn");
        Click(view, "bottom/magazine/buybtn");
        Click(view, "bottom/armor/buybtn"); // 2400 needed, none left
        Assert.Equal(0, ES3.Load<int>(Datas.SpaceEssence));
        Assert.Equal(1, ES3.Load<int>(Datas.ExtraArmor));
        Assert.Equal(1, ES3.Load<int>(Datas.ExtraHealth));
        Assert.Equal(0.2f, ES3.Load<float>(Datas.ExtraMagazine), 3);
        // Armor's second level costs 600 * 2² = 2400.
        Assert.Equal("2400", Label(view, "bottom/armor/buybtn/value"));
        // Magazine level 3 costs 400 * 3² = 3600.
        Assert.Equal("3600", Label(view, "bottom/magazine/buybtn/value"));
        Assert.Equal("当前+20%", Label(view, "bottom/magazine/text/current"));

        // The new game must replace this stale maximum rather than keep it.
        ES3.Save(Datas.MaximumHealth, 9); // left by an earlier run
        NewGame();
        Character hero = StartRun();
        // Worked: base 6 + 1 extra health = 7, base armor 2 + 1 = 3, magazine 10 * 1.2 = 12.
        Assert.Equal(7, hero.CharacterHealth.MaximumHealth);
        Assert.Equal(7, hero.CharacterHealth.CurrentHealth);
        Assert.Equal(3, hero.CharacterHealth.MaximumArmor);
        Assert.Equal(12, hero.CharacterHandleWeapon.CurrentWeapon.MagazineSize);
    }

    [Fact]
    public void TemporaryRelicsActivateByCoinOrDailyAdLevelUpAndJoinOneNewGame()
    {
        ES3.Save(Datas.SpaceEssence, 1200 + 600);
        BaseView view = Open(UI_Type_Enum.E_TemporaryArtifact);
        // Worked: 1800 - 1200 = 600, which does not cover artifact 72.
        Click(view, "bottom/artifact71/buybtn");
        Click(view, "bottom/artifact72/buybtn"); // 600 left: too little
        Assert.True(ES3.Load<bool>(Datas.TemporaryArtifact71Actived));
        Assert.False(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));
        Assert.True(Shown(view, "bottom/artifact71/actived"));
        Click(view, "bottom/artifact72/adbtn");
        Assert.False(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));
        // The ad activates 72 only once the reward callback runs, and records today for it.
        AdManager.Get().OnAdPlayed();
        Assert.True(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));
        Assert.Equal(Today, ES3.Load<int>(Datas.TemporaryArtifact72Ad));

        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryArtifactUpgrade);
        // The 71 upgrade takes the last 600 to reach level 2; 72 finds nothing left and stays at
        // 1.
        Click(view, "bottom/artifact71/upgradebtn");
        Click(view, "bottom/artifact72/upgradebtn"); // nothing left
        Assert.Equal(2, ES3.Load<int>(Datas.TemporaryArtifact71Lv));
        Assert.Equal(1, ES3.Load<int>(Datas.TemporaryArtifact72Lv));
        // The next 71 upgrade costs 1200.
        Assert.Equal("1200", Label(view, "bottom/artifact71/upgradebtn/value"));
        Assert.Equal("球状闪电 Lv.2", Label(view, "bottom/artifact71/grid/current"));
        Assert.Equal("增加至3颗电球", Label(view, "bottom/artifact71/grid/info"));
        Assert.Equal("增加至2面护盾", Label(view, "bottom/artifact72/grid/info"));
        ES3.Save(Datas.SpaceEssence, 99999);
        // Level 4 is 72's cap: even with plenty of essence the button is hidden and a click
        // changes nothing.
        ES3.Save(Datas.TemporaryArtifact72Lv, 4);
        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryArtifactUpgrade);
        Assert.False(Shown(view, "bottom/artifact72/upgradebtn"));
        Click(view, "bottom/artifact72/upgradebtn"); // at the cap
        Assert.Equal(4, ES3.Load<int>(Datas.TemporaryArtifact72Lv));

        NewGame();
        // The new game adds both activated relics to the run and clears their flags, so each joins
        // one run only.
        Assert.Equal(new[] { 71, 72 }, ES3.Load<int[]>(Datas.ArtifactList));
        Assert.False(ES3.Load<bool>(Datas.TemporaryArtifact71Actived));
        Assert.False(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));

        // Today's ad for 72 is spent: a second one asks for no ad.
        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryArtifact);
        Assert.True(Shown(view, "bottom/artifact72/admask"));
        int asked = AdsAsked();
        Click(view, "bottom/artifact72/adbtn");
        Assert.Equal(asked, AdsAsked());
        Assert.False(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));
        // Moving the stored day makes the ad available again.
        ES3.Save(Datas.TemporaryArtifact72Ad, OtherDay); // the next day
        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryArtifact);
        Click(view, "bottom/artifact72/adbtn");
        AdManager.Get().OnAdPlayed();
        Assert.True(ES3.Load<bool>(Datas.TemporaryArtifact72Actived));
    }

    [Fact]
    public void TemporaryWeaponsLevelUpActivateAndDropBelowTheHeroOnce()
    {
        ES3.Save(Datas.SpaceEssence, 600 + 1200);
        BaseView view = Open(UI_Type_Enum.E_TemporaryWeaponUpgrade);
        // Worked: 600 buys weapon1's level 2 and leaves 1200 for its activation below; the next
        // level would cost 1200.
        Click(view, "bottom/weapon1/upgradebtn");
        Assert.Equal(2, ES3.Load<int>(Datas.TemporaryWeaponLv[0]));
        Assert.Equal("1200", Label(view, "bottom/weapon1/upgradebtn/value"));
        // Level 5 is the cap, shown as Lv.Max.
        ES3.Save(Datas.TemporaryWeaponLv[1], 5);
        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryWeaponUpgrade);
        Assert.Equal("Lv.Max", Label(view, "bottom/weapon2/current"));
        Click(view, "bottom/weapon2/upgradebtn"); // at the cap
        Assert.Equal(5, ES3.Load<int>(Datas.TemporaryWeaponLv[1]));

        view.Destroy();
        view = Open(UI_Type_Enum.E_TemporaryWeapon);
        Assert.Equal("Lv.2", Label(view, "bottom/weapon1/text/lv"));
        // 1200 activates weapon1 and leaves 0, so weapon3 stays inactive.
        Click(view, "bottom/weapon1/buybtn");
        Click(view, "bottom/weapon3/buybtn"); // nothing left
        Assert.True(ES3.Load<bool>(Datas.TemporaryWeaponActived[0]));
        Assert.False(ES3.Load<bool>(Datas.TemporaryWeaponActived[2]));
        Assert.Equal(0, ES3.Load<int>(Datas.SpaceEssence));
        Assert.True(Shown(view, "bottom/weapon1/actived"));

        NewGame();
        Character hero = StartRun();
        // Exactly one weapon drops, for the activated weapon1.
        PickableWeapon drop = Assert.Single(UnityEngine.Object.FindObjectsOfType<PickableWeapon>());
        Assert.Equal("data_weapon_08_02", drop.GetComponent<InventoryPickableItem>().Item.name);
        // The drop lands 2 units below the hero.
        Assert.Equal(hero.transform.position - Vector3.up * 2f, drop.transform.position);
        // Dropping clears the activation flag.
        Assert.False(ES3.Load<bool>(Datas.TemporaryWeaponActived[0]));
        // Initializing the level again adds no second drop.
        LevelManager.Instance.Initialization(new Vector3(20, 20, 0), Vector3.zero, UnityEngine.Object.FindObjectOfType<CheckPoint>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PickableWeapon>());
    }
}
