/// <summary>
/// Base of the game's plain managers: one instance, made on first use.
/// </summary>
public class Singleton<T> where T : class
{
    private static T _instance;

    public static bool Exists
    {
        get { return _instance != null; }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
            return _instance;
        }
    }
}
