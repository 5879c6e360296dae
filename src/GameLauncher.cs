// The behaviour the first scene holds: hands Unity's callbacks to the App singleton, kept across scene loads.
using UnityEngine;

public class GameLauncher : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        Singleton<App>.Get().Start();
    }

    private void Update()
    {
        Singleton<App>.Get().Update();
    }

    private void FixedUpdate()
    {
        Singleton<App>.Get().FixedUpdate();
    }

    private void LateUpdate()
    {
        Singleton<App>.Get().LateUpdate();
    }

    private void OnApplicationPause(bool isPause)
    {
        Singleton<App>.Get().OnApplicationPause(isPause);
    }

    private void OnApplicationQuit()
    {
        Singleton<App>.Get().OnApplicationQuit();
    }
}
