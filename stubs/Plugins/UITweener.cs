// Replacement for NGUI's UITweener and TweenVolume, written from their callers: fades an AudioSource volume over time, then sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    protected float factor;

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.duration = duration;
        comp.factor = 0f;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>
    /// Progress here is always linear and plays once; NGUI's UITweener also shapes it with its
    /// animationCurve and can loop or ping-pong by its style.
    /// </summary>
    protected virtual void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.unscaledDeltaTime / duration) : 1f;
        OnUpdate(factor, factor >= 1f);
        if (factor >= 1f)
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public AudioSource audioSource
    {
        get { return GetComponent<AudioSource>(); }
    }

    public float value
    {
        get { AudioSource source = audioSource; return source != null ? source.volume : 0f; }
        set { AudioSource source = audioSource; if (source != null) source.volume = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from + (to - from) * factor;
    }

    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = Begin<TweenVolume>(go, duration);
        comp.from = comp.value;
        comp.to = targetVolume;
        return comp;
    }
}
