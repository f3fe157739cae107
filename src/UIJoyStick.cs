// The on-screen joystick component; its wrap names only the axes it may use.
using UnityEngine;

public class UIJoyStick : MonoBehaviour
{
    public enum AxisOption
    {
        Both,
        OnlyHorizontal,
        OnlyVertical,
    }
}
