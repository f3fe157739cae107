/*
 * Activates Object when a collider enters this object's trigger.
 */
using UnityEngine;

public class OnTrigger : MonoBehaviour
{
    public GameObject Object;
    void OnTriggerEnter()
    {
        Object.SetActive(true);
    }
}
