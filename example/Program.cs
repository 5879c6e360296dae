using UnityEngine;

// The host: does Unity's part for the first scene, then runs frames.
public static class Program
{
    public static void Main()
    {
        GameObject uiRoot = new GameObject("UIRoot");
        GameObject camera = new GameObject("UICamera");
        camera.AddComponent<Camera>();
        camera.transform.SetParent(uiRoot.transform);
        new GameObject("CanvasRoot").transform.SetParent(uiRoot.transform);

        Singleton<App>.Get().Start();
        EngineHost.Frames(60);
        Debug.Log("CG saved: " + ES3.Load<bool>(Datas.CG) + ", GuideIndex: " + ES3.Load<int>(Datas.GuideIndex));
    }
}
