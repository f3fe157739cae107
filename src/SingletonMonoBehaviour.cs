using UnityEngine;

/// <summary>
/// Base of the game's component managers: one instance, whose GameObject is made on first use and
/// kept across scenes.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                T component = go.AddComponent<T>();
                if (_instance == null)
                {
                    _instance = component;
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}
