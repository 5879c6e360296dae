/*
 * Drives the game's start-up flow end to end. Each test builds the first scene, advances simulated
 * frames with EngineHost, and then checks four things: the ES3 save keys, which screens are active
 * under the UI canvas root, the active scene, and the calls recorded in AndroidJavaObject.Calls.
 * The helpers share that recorded call list and the UIManager canvas root. StartGame therefore
 * clears the list before building anything, and OpenScreens and OnCanvas only work once UIManager
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class StartTests : GameTest
{
    // The first scene as the example builds it: UIRoot, the launcher, the ad object and a sound manager with a clip per type.
    static void StartGame()
    {
        // Calls is reached through the type, so it is shared across tests. It is cleared first so
        // that AdCalls and the plugin assertions see only this test's calls.
        AndroidJavaObject.Calls.Clear();
        BuildFirstScene();
        new GameObject("GameLauncher").AddComponent<GameLauncher>();
        new GameObject("AdManager").AddComponent<AdManager>();
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        // Builds one clip per Audio_Type_Enum name, named after that name, so a test can find the
        // playing source by clip name, as the logo test does with Audio_Type_UI_Start.
        sound.AudioTypeClips = Enum.GetNames(typeof(Audio_Type_Enum)).Select(n => new AudioClip { name = n, length = 1f }).ToArray();
        // One frame lets the new components start before the test inspects anything.
        EngineHost.Frame();
    }

    static string[] OpenScreens()
    {
        Transform root = Singleton<UIManager>.Get().CanvasRoot;
        // Returns the names of the direct canvas children whose own active flag is set, in child
        // order. Screens that were deactivated or reparented elsewhere drop out of the list.
        return Enumerable.Range(0, root.childCount).Select(root.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    static GameObject OnCanvas(string path)
    {
        Transform found = Singleton<UIManager>.Get().CanvasRoot.Find(path);
        // Gives null rather than failing when the path is absent, which FinishLoading relies on as
        // its loop test.
        return found != null ? found.gameObject : null;
    }

    static List<string> AdCalls()
    {
        // Keeps only member names and drops targets. Tests that need the target read Calls
        // directly.
        return AndroidJavaObject.Calls.Select(c => c.Member).ToList();
    }

    // Frames until the loading screen has closed and the next scene is active.
    static void FinishLoading(float dt = 0.1f)
    {
        // The 200-frame cap stops a stuck loading screen from hanging the test; at the default 0.1
        // s step that is 20 simulated seconds. The extra frame after the loop is needed because
        // the loading-bar test shows the next scene becomes active one frame after the panel
        // closes.
        for (int i = 0; i < 200 && OnCanvas("prefab_ui_loadingpanel") != null; i++)
        {
            EngineHost.Frame(dt);
        }
        EngineHost.Frame(dt);
    }

    [Fact]
    public void FirstLaunchWritesDefaultsOnceAndOpensTheOpeningScreen()
    {
        StartGame();

        // A fresh save starts with CG false, world 1, character 1 with only the first unlock flag
        // set, an empty artifact list and no ExtraMagazine.
        Assert.False(ES3.Load<bool>(Datas.CG));
        Assert.Equal(1, ES3.Load<int>(Datas.CurrentWorld));
        Assert.Equal(1, ES3.Load<int>(Datas.CharacterId));
        Assert.True(ES3.Load<bool>(Datas.CharacterUnlock[0]));
        Assert.False(ES3.Load<bool>(Datas.CharacterUnlock[1]));
        Assert.Empty(ES3.Load<int[]>(Datas.ArtifactList));
        Assert.Equal(0f, ES3.Load<float>("ExtraMagazine"));
        App app = Singleton<App>.Get();
        // The expected values are ordered high, medium, low, with width before height in each
        // pair.
        Assert.Equal(new[] { 1920, 1080, 1537, 865, 1153, 649 }, new[] { app.highResolutionWidth, app.highResolutionHeight,
            app.mediumResolutionWidth, app.mediumResolutionHeight, app.lowResolutionWidth, app.lowResolutionHeight });
        Assert.Same(GameObject.Find("UICamera").GetComponent<Camera>(), Singleton<UIManager>.Get().UICamera);
        Assert.Equal(new[] { "prefab_ui_openingpanel" }, OpenScreens());

        // Loading another scene must leave UIRoot and GameLauncher in place.
        SceneManager.LoadScene("scene_loading");
        EngineHost.Frame();
        Assert.NotNull(GameObject.Find("UIRoot"));
        Assert.NotNull(GameObject.Find("GameLauncher"));
    }

    [Fact]
    public void LaterLaunchKeepsTheSavedProgress()
    {
        BuildFirstScene();
        // Start runs twice. The first call writes the defaults; the values saved in between must
        // survive the second call.
        Singleton<App>.Get().Start();
        ES3.Save(Datas.SpaceEssence, 500);
        ES3.Save(Datas.CharacterId, 3);
        ES3.Save(Datas.CG, true);

        Singleton<App>.Get().Start();

        Assert.Equal(500, ES3.Load<int>(Datas.SpaceEssence));
        Assert.Equal(3, ES3.Load<int>(Datas.CharacterId));
        Assert.True(ES3.Load<bool>(Datas.CG));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OpeningPlaysTheVideoAfterTheTextThenOpensTheLogo(bool skip)
    {
        StartGame();
        GameObject rt = OnCanvas("prefab_ui_openingpanel/rt");
        GameObject skipButton = OnCanvas("prefab_ui_openingpanel/skip");
        // After 170 frames the video object and the skip button are still hidden; 20 more frames
        // make both active and start playback.
        EngineHost.Frames(170);
        Assert.False(rt.activeSelf);
        Assert.False(skipButton.activeSelf);

        EngineHost.Frames(20);
        Assert.True(rt.GetComponent<VideoPlayer>().isPlaying);
        Assert.True(skipButton.activeSelf);

        // Clicking skip and raising the player's end-reached event must both leave the logo screen
        // as the only open one after a frame.
        if (skip)
        {
            PointerInput.Click(skipButton);
        }
        else
        {
            rt.GetComponent<VideoPlayer>().EndReached();
        }
        EngineHost.Frame();
        Assert.Equal(new[] { "prefab_ui_logopanel" }, OpenScreens());
    }

    [Theory]
    [InlineData(false, 0, "scene_cg")]
    [InlineData(true, 0, "scene_guide")]
    [InlineData(true, 2, "scene_colony")]
    public void LogoStartGoesThroughLoadingToTheSceneTheSaveAsksFor(bool cg, int guideIndex, string scene)
    {
        StartGame();
        // The cases are: CG false goes to scene_cg; CG true with GuideIndex 0 goes to scene_guide;
        // CG true with GuideIndex 2 goes to scene_colony.
        ES3.Save(Datas.CG, cg);
        ES3.Save(Datas.GuideIndex, guideIndex);
        // The opening screen is removed first so that the logo screen's start button can be
        // clicked on its own.
        OnCanvas("prefab_ui_openingpanel").GetComponent<OpeningView>().Destroy(false);

        PointerInput.Click(OnCanvas("prefab_ui_logopanel/start/startbtn"));
        // The start sound must already be playing right after the click, before any frame passes.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "Audio_Type_UI_Start");
        EngineHost.Frame();
        Assert.Equal("scene_loading", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "prefab_ui_loadingpanel" }, OpenScreens());

        FinishLoading();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Once loading has finished, no canvas screen remains active.
        Assert.Empty(OpenScreens());
    }

    [Fact]
    public void LoadingBarClimbsSlowlyThenFastAndActivatesTheNextScene()
    {
        StartGame();
        List<UIEvent> heard = new List<UIEvent>();
        // Listener is the UiTests helper; here it records only the guide-trigger event.
        Singleton<UINotify>.Get().RegisterObserver(UIEvent.OnGuideTriggerEnter, new UiTests.Listener { Heard = d => heard.Add(d.Name) });
        Singleton<LoadingManager>.Get().LoadLoadingScene("scene_colony");
        Slider bar = OnCanvas("prefab_ui_loadingpanel/loadingslider").GetComponent<Slider>();

        List<float> values = new List<float>();
        // The 100-sample cap ends the loop even if the panel never closes.
        while (OnCanvas("prefab_ui_loadingpanel") != null && values.Count < 100)
        {
            EngineHost.Frame(0.1f);
            values.Add(bar.value);
        }
        // The expected shape is 0.025 per 0.1 s frame until the bar reaches 0.8, then steps of 0.1
        // capped at what is left to 1. For example, 0.775 rises to 0.8, then 0.9, then 1.0. The
        // last sample is kept out of the step loop and checked to be exactly 1.
        Assert.Equal(0.025f, values[0], 4);
        for (int i = 1; i < values.Count - 1; i++)
        {
            Assert.Equal(values[i - 1] >= 0.8f ? Math.Min(0.1f, 1f - values[i - 1]) : 0.025f, values[i] - values[i - 1], 4);
        }
        Assert.Equal(1f, values[values.Count - 1]);
        // The panel has closed but the active scene is still scene_loading. By now the guide event
        // has fired once and the ad calls end with CloseNativeExpress.
        Assert.Equal("scene_loading", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { UIEvent.OnGuideTriggerEnter }, heard);
        Assert.Equal("CloseNativeExpress", AdCalls().Last());
        Assert.Contains("PlayNativeExpress3", AdCalls());

        // One more frame activates the target scene and records it in curSceneName.
        EngineHost.Frame(0.1f);
        Assert.Equal("scene_colony", SceneManager.GetActiveScene().name);
        Assert.Equal("scene_colony", Singleton<LoadingManager>.Get().curSceneName);
    }

    [Fact]
    public void IntroClipsPlayInOrderThenSaveCGAndLoadTheGuide()
    {
        StartGame();
        // Registers a builder for scene_cg: a CGManager with three inactive children that act as
        // the clips.
        EngineHost.AddScene("scene_cg", () =>
        {
            GameObject cg = new GameObject("CGManager");
            cg.AddComponent<CGManager>();
            for (int i = 0; i < 3; i++)
            {
                GameObject clip = new GameObject("clip" + i);
                clip.SetActive(false);
                clip.transform.SetParent(cg.transform);
            }
        });
        SceneManager.LoadScene("scene_cg");
        EngineHost.Frames(2);
        Transform clips = GameObject.Find("CGManager").transform;
        Func<bool[]> shown = () => Enumerable.Range(0, 3).Select(i => clips.GetChild(i).gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false }, shown());

        // Each PlayNextClip shows the next child alone. CG stays false while the third clip shows,
        // and is saved true only on the call after it, which also starts loading scene_guide.
        CGManager.Get().PlayNextClip();
        CGManager.Get().PlayNextClip();
        Assert.Equal(new[] { false, false, true }, shown());
        Assert.False(ES3.Load<bool>(Datas.CG));

        CGManager.Get().PlayNextClip();
        Assert.True(ES3.Load<bool>(Datas.CG));
        FinishLoading();
        Assert.Equal("scene_guide", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AdsGoThroughThePluginAndRewardOnlyWhenPlayed()
    {
        StartGame();
        AdManager ads = AdManager.Get();
        // The manager must fetch currentActivity from UnityPlayer at start-up. The next assertion
        // shows that later plugin calls target that activity.
        Assert.Contains(("com.unity3d.player.UnityPlayer", "currentActivity"), AndroidJavaObject.Calls.Select(c => (c.Target, c.Member)));

        int rewarded = 0;
        ads.PlayRewardVideo(() => rewarded++);
        Assert.Equal(("com.unity3d.player.UnityPlayer.currentActivity", "PlayRewardVideo"), (AndroidJavaObject.Calls.Last().Target, AndroidJavaObject.Calls.Last().Member));
        // 120 frames of 0.5 s, which is 60 simulated seconds, grant no reward. Only OnAdPlayed
        // runs the callback, and it runs it once.
        EngineHost.Frames(120, 0.5f);
        Assert.Equal(0, rewarded);
        ads.OnAdPlayed();
        Assert.Equal(1, rewarded);

        AndroidJavaObject.Calls.Clear();
        // The banner is requested at once and once more for each 4 frames of 0.5 s here, giving
        // counts of 1, 2 and 3. After CloseBanner, eight more frames add no request.
        ads.LoopPlayBanner("2");
        Assert.Equal(1, AdCalls().Count(c => c == "PlayBanner"));
        EngineHost.Frames(4, 0.5f);
        Assert.Equal(2, AdCalls().Count(c => c == "PlayBanner"));
        EngineHost.Frames(4, 0.5f);
        Assert.Equal(3, AdCalls().Count(c => c == "PlayBanner"));
        ads.CloseBanner();
        EngineHost.Frames(8, 0.5f);
        Assert.Equal(3, AdCalls().Count(c => c == "PlayBanner"));

        // Escape on one frame and then Backspace on the next must each produce a Quit call, so the
        // count is two.
        Input.SetKey(KeyCode.Escape, true);
        EngineHost.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Input.SetKey(KeyCode.Backspace, true);
        EngineHost.Frame();
        Assert.Equal(2, AdCalls().Count(c => c == "Quit"));
    }
}
