using UnityEngine;

/// <summary>
/// The waiting indicator shown while a view loads.
/// </summary>
public class UIWaitLoading : MonoBehaviour
{
    private static UIWaitLoading _instance;

    void Awake()
    {
        _instance = this;
    }

    public static void Close()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
        }
    }
}
