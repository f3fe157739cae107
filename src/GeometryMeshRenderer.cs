using UnityEngine;

/// <summary>
/// The skill-range shape renderer.
/// </summary>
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
