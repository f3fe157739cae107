/*
 * Forwards trigger-enter events to a single registered delegate; setting a new one replaces the
 * old one.
 */
using UnityEngine;

public class OnCollideListener : MonoBehaviour
{
    public delegate void OnColliderTriggerEnter(Collider col);
    public OnColliderTriggerEnter _OnTriggerEnter = null;

    public void SetOnTriggerEnter(OnColliderTriggerEnter func)
    {
        _OnTriggerEnter = func;
    }

    public void OnTriggerEnter(Collider kOther)
    {
        if (_OnTriggerEnter != null)
        {
            _OnTriggerEnter.Invoke(kOther);
        }
    }

    private void OnDisable()
    {
        // Disabling drops the delegate, so it must be set again after re-enabling.
        _OnTriggerEnter = null;
    }
    private void OnDestory()
    {
        _OnTriggerEnter = null;
    }
}
