// The game's skill-range shape renderer; only its shape kinds are reached from Lua.
using UnityEngine;

public class GeometryMeshRenderer : MonoBehaviour
{
    public enum GeometryType
    {
        CIRCLE,
        RECT,
        CENTER_RECT,
        SECTOR,
    }
}
