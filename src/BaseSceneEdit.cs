// The game's base for scene editing components: an object placed in a scene with an id.
using UnityEngine;

public class BaseSceneEdit : MonoBehaviour
{
    public int id;
}
