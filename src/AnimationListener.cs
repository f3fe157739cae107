/*
 * Passes animation key events to whatever handler was last given to SetEventHandler; events that
 * arrive before a handler is set are dropped.
 */
using UnityEngine;

/// <summary>
/// 监听动画播放是否到最后一帧
/// </summary>
public class AnimationListener : MonoBehaviour {

    protected IAnimationEventHandler mHandler;

    public void SetEventHandler(IAnimationEventHandler handler)
    {
        mHandler = handler;
    }

    public void OnAnimationKeyEvent(string args)
    {
        if (mHandler != null)
        {
            mHandler.OnAnimationKeyEvent(args);
        }
    }

    public void Steam(string strArg)
    {

    }
    
}
