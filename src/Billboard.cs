// The game's marker component for objects that face the camera; GameUtility finds them by type.
using UnityEngine;

public class Billboard : MonoBehaviour
{
}
