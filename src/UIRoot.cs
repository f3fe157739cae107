using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The root of the UI: its camera, canvas scaler and the canvas scale factor, set when it wakes.
/// </summary>
public class UIRoot : MonoBehaviour
{
    public static Camera uiCamera;
    public static CanvasScaler canvasScaler;
    private static Canvas _canvas;

    public static float scaleFactor
    {
        get { return _canvas != null && _canvas.scaleFactor > 0f ? _canvas.scaleFactor : 1f; }
    }

    void Awake()
    {
        uiCamera = GetComponentInChildren<Camera>();
        canvasScaler = GetComponentInChildren<CanvasScaler>();
        _canvas = GetComponentInChildren<Canvas>();
    }
}
