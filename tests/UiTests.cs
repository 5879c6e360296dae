/*
 * Exercises the UI layer one piece at a time: pooled screens from UIManager, the open and close
 * tween, the UINotify observer table, ResourceLoadManager caching, atlas sprite lookup, NovaButton
 * press events and the Nova raycast classes. Several tests read BundleLoadManager.index before and
 * after a call, so a reused object shows up as an unchanged index. WithResources writes text
 * assets under DataPath and points UNITY_RESOURCES_PATH at them only while a test body runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Nova.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests : GameTest
{
    // Hands each UI event it hears to the test (StartTests uses it too).
    internal class Listener : BaseViewAction
    {
        /// <summary>
        /// HandleNotification invokes this directly, so it must be set before any notification
        /// arrives.
        /// </summary>
        public Action<NotificationData> Heard;

        public override void HandleNotification(NotificationData data)
        {
            Heard(data);
        }
    }

    static UIManager StartUI()
    {
        BuildFirstScene();
        UIManager ui = Singleton<UIManager>.Get();
        // Start is called by hand so the manager is set up before screens are created.
        ui.Start();
        return ui;
    }

    static string Title(BaseView view)
    {
        return view.GetChildComponent<Text>("title").text;
    }

    // Test assets in their own Resources folder for the time of the action.
    void WithResources(Action action, params string[] pathAndText)
    {
        string root = Path.Combine(DataPath, "Resources");
        // pathAndText alternates a Resources-relative path without extension with that file's
        // text, so its length must be even. Each pair becomes a .txt file, and its folders are
        // created as needed.
        for (int i = 0; i < pathAndText.Length; i += 2)
        {
            string file = Path.Combine(root, pathAndText[i] + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, pathAndText[i + 1]);
        }
        // The previous value is put back in finally, so later tests see the old search path even
        // when the action throws.
        string before = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", root);
        try
        {
            action();
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", before);
        }
    }

    [Fact]
    public void ScreensArePooledByNameAndReopened()
    {
        UIManager ui = StartUI();
        // Opening the same type twice gives two objects. The second copies the first's current
        // state, so the edited title shows through, but it gets its own loader id.
        BaseView first = ui.CreateView(UI_Type_Enum.E_SubView);
        first.GetChildComponent<Text>("title").text = "changed";

        BaseView copy = ui.CreateView(UI_Type_Enum.E_SubView);
        Assert.NotSame(first, copy);
        Assert.Equal("prefab_ui_subpanel", copy.name);
        Assert.Equal("changed", Title(copy));
        Assert.NotEqual(first.LoaderId, copy.LoaderId);

        int loaderId = copy.LoaderId;
        // Destroy parks the screen inactive under the UI pool parent. The next CreateView returns
        // that same object with the same loader id and leaves BundleLoadManager.index unchanged.
        // It also puts the screen last under the canvas root, which draws it above its siblings.
        copy.Destroy();
        Assert.False(copy.gameObject.activeSelf);
        Assert.Same(Singleton<LoaderPoolManager>.Get().GetPoolTypeParent(EntityType.UI).transform, copy.transform.parent);

        int nextId = BundleLoadManager.index;
        BaseView reopened = ui.CreateView(UI_Type_Enum.E_SubView);
        Assert.Same(copy, reopened);
        Assert.Equal(loaderId, reopened.LoaderId);
        Assert.Equal(nextId, BundleLoadManager.index);
        Assert.True(reopened.gameObject.activeInHierarchy);
        Assert.Same(ui.CanvasRoot, reopened.transform.parent);
        Assert.Same(reopened.transform, ui.CanvasRoot.GetChild(ui.CanvasRoot.childCount - 1));

        // With false the object is removed for real. Unity destroys objects at frame end, hence
        // the frame before the null check through Unity's overloaded ==.
        first.Destroy(false);
        EngineHost.Frame();
        Assert.True(first == null);

        // After Clear the next screen has an empty title, so it no longer copies the edited one.
        ui.Clear();
        Assert.Equal("", Title(ui.CreateView(UI_Type_Enum.E_SubView)));

        // HideView and ShowView toggle the Canvas component while the object itself stays active.
        reopened.HideView();
        Assert.False(reopened.GetComponent<Canvas>().enabled);
        reopened.ShowView();
        Assert.True(reopened.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void CloseWaitsForTheTweenToRewindAndHideKeepsTheScreen()
    {
        WithResources(() =>
        {
            UIManager ui = StartUI();
            BaseView view = ui.CreateView(UI_Type_Enum.E_Talking);
            // The tween comes from the asset text below: the root line lists its components and
            // tween settings, and the indented lines are children.
            DOTweenAnimation tween = view.GetComponent<DOTweenAnimation>();
            int completed = 0;
            tween.onComplete.AddListener(() => completed++);
            EngineHost.Frames(60);
            // One completion counts the forward play when the screen opens.
            Assert.Equal(1, completed);

            // A second Destroy during the close must not change the outcome. The object stays
            // active while the tween rewinds and goes inactive within the next 60 frames.
            view.Destroy();
            view.Destroy();
            Assert.True(view.gameObject.activeSelf);
            EngineHost.Frames(60);
            Assert.False(view.gameObject.activeSelf);

            // Reopening reuses the pooled object and plays the tween forward again, giving the
            // second completion.
            Assert.Same(view, ui.CreateView(UI_Type_Enum.E_Talking));
            EngineHost.Frames(60);
            Assert.Equal(2, completed);
            Assert.True(view.gameObject.activeSelf);

            // OnHide leaves the object active; OnReShow plays the tween forward once more, giving
            // the third completion.
            view.OnHide();
            EngineHost.Frames(60);
            Assert.True(view.gameObject.activeSelf);
            view.OnReShow();
            EngineHost.Frames(60);
            Assert.Equal(3, completed);
        },
        "UI/prefab_ui_talkingpanel",
        "prefab_ui_talkingpanel : Canvas, TalkingView, DOTweenAnimation(id=\"talking\", duration=0.5, hasOnComplete=true, hasOnRewind=true)\n" +
        "  btnnext : Button\n  headmask\n    head : Image\n  name : Text\n  text : Text\n");
    }

    [Fact]
    public void NotificationsReachObserversInOrderWhileTheirScreenIsActive()
    {
        UIManager ui = StartUI();
        // These keys are saved beforehand so the colony screen finds them when it opens.
        ES3.Save(Datas.SpaceEssence, 0);
        ES3.Save(Datas.GuideIndex, 0);
        UINotify notify = Singleton<UINotify>.Get();
        List<string> log = new List<string>();
        Listener a = new Listener { Heard = d => log.Add("a:" + d.Name) };
        Listener b = new Listener { Heard = d => log.Add("b:" + d.Name) };
        // b is registered twice with a in between. The log shows b once and first, so a repeated
        // registration adds nothing and delivery follows the order of first registration.
        notify.RegisterObserver(UIEvent.UpdateCoin, b);
        notify.RegisterObserver(UIEvent.UpdateCoin, a);
        notify.RegisterObserver(UIEvent.UpdateCoin, b);
        notify.SendNotification(UIEvent.UpdateCoin, 1);
        Assert.Equal(new[] { "b:UpdateCoin", "a:UpdateCoin" }, log);

        // Removing the last observer of an event must drop that event's key from m_observersDic.
        notify.RemoveObserver(UIEvent.UpdateCoin, a);
        notify.RemoveObserver(UIEvent.UpdateCoin, b);
        Assert.False(notify.m_observersDic.ContainsKey(UIEvent.UpdateCoin));

        // The colony screen's coin text follows the event while the screen is open and ignores it
        // after Destroy. It follows again once reopened; coin still points at the right Text
        // because the pooled screen is reused.
        BaseView colony = ui.CreateView(UI_Type_Enum.E_Colony);
        Text coin = colony.GetChildComponent<Text>("topright/coin/coinvalue");
        notify.SendNotification(UIEvent.UpdateCoin, 42);
        Assert.Equal("42", coin.text);

        colony.Destroy();
        notify.SendNotification(UIEvent.UpdateCoin, 7);
        Assert.Equal("42", coin.text);

        ui.CreateView(UI_Type_Enum.E_Colony);
        notify.SendNotification(UIEvent.UpdateCoin, 7);
        Assert.Equal("7", coin.text);
    }

    [Fact]
    public void ResourcesLoadOnceAndClearReleasesTheirLoaders()
    {
        WithResources(() =>
        {
            ResourceLoadManager resources = Singleton<ResourceLoadManager>.Get();
            // The three first loads must create exactly three loaders, with the mesh taking
            // firstId. Repeated calls return the cached objects and create no new ids.
            int firstId = BundleLoadManager.index;
            GameObject mesh = resources.GetMesh("crate");
            Texture texture = resources.GetTexture("wall");
            AudioClip clip = resources.GetAudioClip("Audio/shot");
            Assert.Same(mesh, resources.GetMesh("crate"));
            Assert.Same(texture, resources.GetTexture("wall"));
            Assert.Same(clip, resources.GetAudioClip("Audio/shot"));
            Assert.Equal(firstId + 3, BundleLoadManager.index);
            Assert.Equal(firstId, resources.MeshLoaderIdCacheMap["crate"]);
            // The loaded mesh object sits inactive under the Resource pool parent.
            Assert.False(mesh.activeSelf);
            Assert.Same(Singleton<LoaderPoolManager>.Get().GetPoolTypeParent(EntityType.Resource).transform, mesh.transform.parent);

            // An unknown material comes back with false and a new Mobile/Diffuse material on each
            // call, not a cached one.
            KeyValuePair<Material, bool> material = resources.GetMaterial("unknown");
            Assert.False(material.Value);
            Assert.Equal("Mobile/Diffuse", material.Key.shader.name);
            Assert.NotSame(material.Key, resources.GetMaterial("unknown").Key);

            // A missing shader returns null but still leaves a ShaderCacheMap entry.
            Assert.Null(resources.GetShader("Custom/Missing"));
            Assert.True(resources.ShaderCacheMap.ContainsKey("Custom/Missing"));
            Shader unlit = resources.GetShader("Unlit/Color");

            // Clear destroys the mesh object by frame end and empties the mesh and audio maps,
            // while cached shaders survive. A texture loaded afterwards takes a new loader id.
            resources.Clear();
            EngineHost.Frame();
            Assert.True(mesh == null);
            Assert.Empty(resources.MeshCacheMap);
            Assert.Empty(resources.AudioLoaderIdCacheMap);
            Assert.Same(unlit, resources.ShaderCacheMap["Unlit/Color"]);
            int nextId = BundleLoadManager.index;
            resources.GetTexture("wall");
            Assert.Equal(nextId + 1, BundleLoadManager.index);
        },
        "Obj/crate", "crate : BoxCollider2D\n",
        "Obj/wall", "!Texture\nwidth = 32\n",
        "Audio/shot", "!AudioClip\nlength = 0.5\n");
    }

    [Fact]
    public void AtlasSpritesAreFoundByExactName()
    {
        UIAtlasManager atlases = Singleton<UIAtlasManager>.Get();
        // Sprite_Prefix_Character_Dash is a format string; with 2 it must yield player_2_dash_01,
        // the same sprite as a lookup by that literal name.
        Sprite dash = atlases.GetSprite(UIAtlasType.UIAtlas_All, string.Format(UIConstants.Sprite_Prefix_Character_Dash, 2));
        Assert.Equal("player_2_dash_01", dash.name);
        Assert.Same(dash, atlases.GetSprite(UIAtlasType.UIAtlas_All, "player_2_dash_01"));
        Assert.Equal("new_player_hand_3", atlases.GetSprite(UIAtlasType.UIAtlas_All_New, UIConstants.Sprite_Prefix_New_Character_Hand + 3).name);

        // Lookup is by exact name: the name without its suffix finds nothing, and each atlas knows
        // only its own sprites.
        Assert.Null(atlases.GetSprite(UIAtlasType.UIAtlas_All, "player_2_dash"));
        Assert.Null(atlases.GetSprite(UIAtlasType.UIAtlas_All_New, "player_2_dash_01"));
    }

    [Fact]
    public void NovaButtonReportsDownHeldAndUp()
    {
        GameObject go = new GameObject("shoot");
        Image image = go.AddComponent<Image>();
        NovaButton button = go.AddComponent<NovaButton>();
        List<string> log = new List<string>();
        button.onPointDown = () => log.Add("down");
        button.onPointPressed = () => log.Add("held");
        button.onPointUp = () => log.Add("up");

        // An Up with no Down before it reports nothing.
        PointerInput.Up(go);
        Assert.Empty(log);

        PointerInput.Down(go);
        Assert.Equal(new[] { "down" }, log);
        // The down event fires at once, and three frames give exactly two held reports. The image
        // takes the button's pressed tint.
        EngineHost.Frames(3);
        Assert.Equal(new[] { "down", "held", "held" }, log);
        Assert.Equal(button.colors.pressedColor, image.color);

        // Up is reported once with no further held reports, and the tint is back to normal within
        // two frames.
        PointerInput.Up(go);
        EngineHost.Frames(2);
        Assert.Equal(new[] { "down", "held", "held", "up" }, log);
        Assert.Equal(button.colors.normalColor, image.color);
    }

    [Fact]
    public void NovaGraphicsOffTheRaycastLeaveTheRegistryAndTheRaycasterReportsOnlyTheTop()
    {
        GameObject cameraObject = new GameObject("UICamera");
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.transform.position = new Vector3(0, 0, -10);
        GameObject canvasObject = new GameObject("canvas");
        canvasObject.AddComponent<RectTransform>();
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = camera;
        NovaGraphicRaycaster raycaster = canvasObject.AddComponent<NovaGraphicRaycaster>();

        // Only graphics with raycastTarget set appear in the canvas registry, in creation order.
        // Moving glass under front or toggling the canvas off and on must not add it.
        Graphic back = AddGraphic<NovaImage>(canvasObject, "back", true);
        Graphic front = AddGraphic<NovaImage>(canvasObject, "front", true);
        Graphic label = AddGraphic<NovaText>(canvasObject, "label", false);
        Graphic glass = AddGraphic<NovaImage>(canvasObject, "glass", false);
        Assert.Equal(new[] { back, front }, GraphicRegistry.GetGraphicsForCanvas(canvas));

        glass.transform.SetParent(front.transform, false);
        Assert.Equal(new[] { back, front }, GraphicRegistry.GetGraphicsForCanvas(canvas));
        canvas.enabled = false;
        canvas.enabled = true;
        Assert.Equal(new[] { back, front }, GraphicRegistry.GetGraphicsForCanvas(canvas));

        // With a camera at z -10, front and back overlap under the pointer, but only front, the
        // later sibling, is reported.
        PointerEventData pointer = new PointerEventData { position = new Vector2(960, 540) };
        List<RaycastResult> hits = new List<RaycastResult>();
        raycaster.Raycast(pointer, hits);
        Assert.Equal(new[] { front.gameObject }, hits.ConvertAll(h => h.gameObject));

        hits.Clear();
        // With the canvas moved to x 100 and both graphics placed at the world origin, the same
        // pointer hits nothing.
        canvasObject.transform.position = new Vector3(100, 0, 0);
        back.transform.position = Vector3.zero;
        front.transform.position = Vector3.zero;
        raycaster.Raycast(pointer, hits);
        Assert.Empty(hits);

        // An overlay canvas has no event camera; its position is in screen pixels.
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // With no target camera the raycaster compares screen positions. Centring both graphics on
        // the pointer again yields front alone.
        raycaster.TargetCamera = null;
        canvasObject.transform.position = new Vector3(960, 540, 0);
        back.transform.position = front.transform.position = canvasObject.transform.position;
        raycaster.Raycast(pointer, hits);
        Assert.Equal(new[] { front.gameObject }, hits.ConvertAll(h => h.gameObject));
    }

    static Graphic AddGraphic<T>(GameObject canvas, string name, bool raycastTarget) where T : Graphic
    {
        GameObject go = new GameObject(name);
        // The object stays inactive while it is parented, sized and given its graphic, and is
        // activated only after raycastTarget is set.
        go.SetActive(false);
        go.transform.SetParent(canvas.transform, false);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(4, 4);
        T graphic = go.AddComponent<T>();
        graphic.raycastTarget = raycastTarget;
        go.SetActive(true);
        return graphic;
    }

    [Fact]
    public void NoScreenForE_Null()
    {
        // E_Null has no screen, so CreateView returns null.
        Assert.Null(StartUI().CreateView(UI_Type_Enum.E_Null));
    }
}
