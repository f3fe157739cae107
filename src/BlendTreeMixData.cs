/*
 * Moves one float animator parameter toward a target. SetMixValue either sets it at once when the
 * mix time is zero or less, or starts a timed blend from the animator's current value. Each Update
 * then interpolates, shaped by curve if one is set, and writes the exact target once the time runs
 * out. An endMixValue of NaN means no blend is running. Requests are ignored when there is no
 * animator, its object is inactive, or hasParam is false.
 */
using UnityEngine;

public class BlendTreeMixData
{
    public float startMixValue;
    public float mixTimeTick;
    public float mixTime;
    public float currentMixValue;
    public bool hasParam;
    public string paramName;
    public AnimationCurve curve;

    public float endMixValue = float.NaN;
    protected Animator mAnimator;

    public BlendTreeMixData(string _param)
    {
        paramName = _param;
    }

    public void SetAnimator(Animator _animator)
    {
        mAnimator = _animator;
    }

    public void Update(float dt)
    {
        if (!float.IsNaN(endMixValue))
        {
            mixTimeTick -= dt;
            if (mixTimeTick <= 0)
            {
                currentMixValue = endMixValue;
                mAnimator.SetFloat(paramName, currentMixValue);
                endMixValue = float.NaN;
            }
            else
            {
                if (curve != null)
                {
                    // Progress is the elapsed fraction; example: mixTime 0.2 and mixTimeTick 0.05
                    // give 0.75.
                    float curveValue = curve.Evaluate(1.0f - (mixTimeTick / mixTime));
                    currentMixValue = Mathf.Lerp(startMixValue, endMixValue, curveValue);
                }
                else
                {
                    currentMixValue = Mathf.Lerp(startMixValue, endMixValue, 1.0f - (mixTimeTick / mixTime));
                }

                mAnimator.SetFloat(paramName, currentMixValue);
            }
        }
    }

    public void SetMixValue(float value, float _mixTime)
    {
        if(mAnimator == null || !mAnimator.gameObject.activeInHierarchy)
        {
            return;
        }
        if (hasParam)
        {
            startMixValue = mAnimator.GetFloat(paramName);
            if (_mixTime <= 0)
            {
                currentMixValue = value;
                mAnimator.SetFloat(paramName, value);
                startMixValue = value;
                endMixValue = float.NaN;
            }
            else
            {
                mixTimeTick = mixTime = _mixTime;
                endMixValue = value;
            }
        }
    }
}
