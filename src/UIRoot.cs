// The root of the UI: its camera, canvas scaler and the canvas scale factor, set when it wakes.
using UnityEngine;
using UnityEngine.UI;

public class UIRoot : MonoBehaviour
{
    public static Camera uiCamera;
    public static CanvasScaler canvasScaler;
    private static Canvas s_Canvas;

    public static float scaleFactor
    {
        get { return s_Canvas != null && s_Canvas.scaleFactor > 0f ? s_Canvas.scaleFactor : 1f; }
    }

    void Awake()
    {
        uiCamera = GetComponentInChildren<Camera>();
        canvasScaler = GetComponentInChildren<CanvasScaler>();
        s_Canvas = GetComponentInChildren<Canvas>();
    }
}
