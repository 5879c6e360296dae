/*
 * Builds the first scene's objects by hand and registers a builder for the intro-clip scene. It
 * then replays the argument steps in order. Each step advances frames through EngineHost, either a
 * fixed count or until a screen under the canvas root appears or disappears, and then prints a
 * status line. Find and Print both read the CanvasRoot of the UIManager singleton. At the end four
 * progress keys are read back from the ES3 save and printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MoreMountains.TopDownEngine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;

// The host: does Unity's part for the first scene, then runs frames and presses the screens' buttons
// as the arguments say: fresh (delete the save first), skip, end (the opening video ends), start, next (next intro clip).
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            // With no arguments the run skips the opening text and then presses start.
            args = new[] { "skip", "start" };
        }
        // Deleting the save before anything loads it makes the run start without saved progress;
        // the step loop has no case for fresh, so it is ignored there, like any unknown argument.
        if (Array.IndexOf(args, "fresh") >= 0)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "SaveFile.es3"));
        }

        GameObject uiRoot = new GameObject("UIRoot");
        GameObject camera = new GameObject("UICamera");
        camera.AddComponent<Camera>();
        camera.transform.SetParent(uiRoot.transform);
        new GameObject("CanvasRoot").transform.SetParent(uiRoot.transform);
        new GameObject("GameLauncher").AddComponent<GameLauncher>();
        new GameObject("AdManager").AddComponent<AdManager>();
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        // Clips are indexed by (int)type, so the array length equals the enum count only when the
        // values run from 0 without gaps.
        sound.AudioTypeClips = new AudioClip[Enum.GetValues(typeof(Audio_Type_Enum)).Length];
        foreach (Audio_Type_Enum type in Enum.GetValues(typeof(Audio_Type_Enum)))
        {
            // Each clip gets the type's name and a length of one second.
            sound.AudioTypeClips[(int)type] = new AudioClip { name = type.ToString(), length = 1f };
        }
        new GameObject("GameManager").AddComponent<GameManager>();

        // The scene_cg builder makes a CGManager with three inactive children clip1 to clip3;
        // Print later names the child at cgIndex.
        EngineHost.AddScene("scene_cg", () =>
        {
            GameObject cg = new GameObject("CGManager");
            cg.AddComponent<CGManager>();
            for (int i = 1; i <= 3; i++)
            {
                GameObject clip = new GameObject("clip" + i);
                clip.SetActive(false);
                clip.transform.SetParent(cg.transform);
            }
        });

        // One frame is run so the launched objects get their first callbacks before any step looks
        // for screens.
        Run(1, "launch");
        foreach (string arg in args)
        {
            switch (arg)
            {
                case "skip":
                    // The null check comes first so activeInHierarchy is never read while the
                    // opening panel does not exist yet.
                    Run(() => Find("prefab_ui_openingpanel/skip") != null && Find("prefab_ui_openingpanel/skip").activeInHierarchy, "opening text done");
                    PointerInput.Click(Find("prefab_ui_openingpanel/skip"));
                    Run(1, "skip pressed");
                    break;
                case "end":
                    Run(() => Find("prefab_ui_openingpanel/rt") != null && Find("prefab_ui_openingpanel/rt").activeInHierarchy, "opening text done");
                    // Instead of a click, EndReached is called directly on the panel's VideoPlayer
                    // to act as the video finishing.
                    Find("prefab_ui_openingpanel/rt").GetComponent<VideoPlayer>().EndReached();
                    Run(1, "video ended");
                    break;
                case "start":
                    PointerInput.Click(Find("prefab_ui_logopanel/start/startbtn"));
                    Run(1, "start pressed");
                    // The step waits until the loading panel is gone from the canvas root, then
                    // runs one more frame for the next scene.
                    Run(() => Find("prefab_ui_loadingpanel") == null, "loading done");
                    Run(1, "next scene");
                    break;
                case "next":
                    // next only acts in a scene with a CGManager; otherwise it prints a note and
                    // moves on to the next argument.
                    if (UnityEngine.Object.FindObjectOfType<CGManager>() == null)
                    {
                        Console.WriteLine("next: no intro clips in this scene");
                        break;
                    }
                    CGManager.Get().PlayNextClip();
                    Run(1, "next clip");
                    // When the next clip brought up the loading panel, this waits for it in the
                    // same way as the start step.
                    if (Find("prefab_ui_loadingpanel") != null)
                    {
                        Run(() => Find("prefab_ui_loadingpanel") == null, "loading done");
                        Run(1, "next scene");
                    }
                    break;
            }
        }
        Console.WriteLine("Saves: CG=" + ES3.Load<bool>(Datas.CG) + " GuideIndex=" + ES3.Load<int>(Datas.GuideIndex)
            + " CharacterId=" + ES3.Load<int>(Datas.CharacterId) + " SpaceEssence=" + ES3.Load<int>(Datas.SpaceEssence)
            + " (" + Application.persistentDataPath + ")");
    }

    static GameObject Find(string path)
    {
        // Paths are relative to the canvas root, e.g. prefab_ui_openingpanel/skip; a missing path
        // gives null.
        Transform found = Singleton<UIManager>.Get().CanvasRoot.Find(path);
        return found != null ? found.gameObject : null;
    }

    static void Run(int frames, string step)
    {
        EngineHost.Frames(frames);
        Print(step);
    }

    // Runs frames until the condition holds (at most a minute of game time).
    static void Run(Func<bool> until, string step)
    {
        // The condition is checked before each frame, so one that already holds runs no frames;
        // after 3600 frames the step is printed whether or not it held.
        for (int i = 0; i < 3600 && !until(); i++)
        {
            EngineHost.Frame();
        }
        Print(step);
    }

    static void Print(string step)
    {
        List<string> screens = new List<string>();
        Transform canvasRoot = Singleton<UIManager>.Get().CanvasRoot;
        // Only direct children with activeSelf are listed; this ignores whether the canvas root
        // itself is active.
        for (int i = 0; i < canvasRoot.childCount; i++)
        {
            if (canvasRoot.GetChild(i).gameObject.activeSelf)
            {
                screens.Add(canvasRoot.GetChild(i).name);
            }
        }
        string clip = "";
        CGManager cg = UnityEngine.Object.FindObjectOfType<CGManager>();
        if (cg != null)
        {
            // cgIndex is used as a child index, so index 0 prints clip1.
            clip = " clip=" + cg.transform.GetChild(cg.cgIndex).name;
        }
        // The step is left-aligned in 18 characters and Time.time is shown with two decimals in a
        // 5-wide field.
        Console.WriteLine(string.Format("{0,-18} t={1,5:0.00}s scene={2} screens=[{3}]{4}", step, Time.time,
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, string.Join(", ", screens), clip));
    }
}
