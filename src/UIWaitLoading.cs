// The waiting indicator shown while a view loads.
using UnityEngine;

public class UIWaitLoading : MonoBehaviour
{
    private static UIWaitLoading s_Instance;

    void Awake()
    {
        s_Instance = this;
    }

    public static void Close()
    {
        if (s_Instance != null)
        {
            s_Instance.gameObject.SetActive(false);
        }
    }
}
