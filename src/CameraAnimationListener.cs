/*
 * Receives a camera's animation events: OnEnd and OnShowName invoke the callbacks Lua assigned, if
 * they are set.
 */
using UnityEngine;
using System;

/// <summary>
/// 动画个事件
/// </summary>
public class CameraAnimationListener : MonoBehaviour
{
    [XLua.CSharpCallLua]
    public Action OnLuaEnd;

    [XLua.CSharpCallLua]
    public Action OnLuaShowName;
    
    public void OnEnd(string args)
    {
        if (OnLuaEnd != null)
            OnLuaEnd();
    }

    public void OnShowName()
    {
        if (OnLuaShowName != null)
            OnLuaShowName();
    }
}
