/*
 * Switches scenes in two steps. LoadLoadingScene stores the target name, then opens the loading
 * scene and its loading view. LoadNextScene later clears the UI and pooled loaders and starts the
 * target load, held back from activation.
 */
using Nova;
using Nova.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingManager : Singleton<LoadingManager>
{
    string nextSceneName = "";
    public string curSceneName = "";
    public void LoadLoadingScene(string nextSceneName)
    {
        this.nextSceneName = nextSceneName;
        SceneManager.LoadScene("scene_loading");
        Singleton<UIManager>.Get().CreateView(UI_Type_Enum.E_Loading);
    }
    public AsyncOperation LoadNextScene()
    {
        Unload();
        curSceneName = nextSceneName;
        AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextSceneName);
        // With activation off, the returned operation waits short of switching scenes until the
        // caller sets allowSceneActivation to true.
        ao.allowSceneActivation = false;
        return ao;
    }
    public void Unload()
    {
        Singleton<UIManager>.Get().Clear();
        Singleton<LoaderPoolManager>.Get().Clear();
    }
}
