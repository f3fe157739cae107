using UnityEngine;

/// <summary>
/// Marks an object that faces the camera; GameUtility finds them by type.
/// </summary>
public class Billboard : MonoBehaviour
{
}
