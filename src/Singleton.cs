// The game's plain singleton base: one instance per type, made on the first Get().
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Get()
    {
        if (_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }

    // UIManager keeps its UI root across scene loads through this.
    protected static void DontDestroyOnLoad(UnityEngine.Object target)
    {
        UnityEngine.Object.DontDestroyOnLoad(target);
    }
}
