/*
 * Wraps a Unity transform to expose its yaw, and forwards animation key events to a Lua-assigned
 * delegate; Release drops both references.
 */
using System;
using UnityEngine;
using XLua;

public class ModelProxy : IAnimationEventHandler
{
    [CSharpCallLua]
    public System.Action<string> lua_OnAnimationKeyEvent;
    public Transform mMainTS;
    public void SetTransform(Transform trans)
    {
        mMainTS = trans;
    }

    public virtual void OnAnimationKeyEvent(string args)
    {
        if (lua_OnAnimationKeyEvent != null)
            lua_OnAnimationKeyEvent(args);
    }

    public virtual void OnAnimEnd(int animState)
    {
    }

    public virtual float angle
    {
        get
        {
            return mMainTS.eulerAngles.y;
        }
        set
        {
            // Writes only when the yaw differs, rebuilding the Euler angles so X and Z stay as
            // they were.
            if (value != mMainTS.eulerAngles.y)
                mMainTS.eulerAngles = new Vector3(mMainTS.eulerAngles.x, value, mMainTS.eulerAngles.z);
        }
    }

    public virtual void Release()
    {
        lua_OnAnimationKeyEvent = null;
        mMainTS = null;
    }
}
