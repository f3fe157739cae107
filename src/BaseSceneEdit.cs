using UnityEngine;

/// <summary>
/// Base of the scene editing components: an object placed in a scene with an id.
/// </summary>
public class BaseSceneEdit : MonoBehaviour
{
    public int id;
}
