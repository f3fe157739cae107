using UnityEngine;

/// <summary>
/// The on-screen joystick.
/// </summary>
public class UIJoyStick : MonoBehaviour
{
    public enum AxisOption
    {
        Both,
        OnlyHorizontal,
        OnlyVertical,
    }
}
