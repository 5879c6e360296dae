// Replacement for MoreMountains.Tools.LoadingSceneManager: loads the scene straight through SceneManager (no loading screen).
using UnityEngine.SceneManagement;

namespace MoreMountains.Tools
{
    public class LoadingSceneManager
    {
        public static void LoadScene(string sceneToLoad)
        {
            SceneManager.LoadScene(sceneToLoad);
        }
    }
}
