/*
 * Turns Selectable pointer callbacks into delegate calls, each fired only when it is set and the
 * button is interactable. m_Pressed, m_LongClicked and m_DownTime link down, Update and up: Update
 * fires onPress every frame while held and onLongClick once after longClickTime. Up fires onClick
 * only when no long click happened. Unscaled time keeps these timings independent of
 * Time.timeScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A selectable that reports pointer events to delegates: click, double click, long click, enter,
/// exit, down, press (each frame while held) and up.
/// </summary>
public class UButton : Selectable
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public VoidDelegate onLongClick;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onDown;
    public VoidDelegate onPress;
    public VoidDelegate onUp;

    public float longClickTime = 0.5f;
    public float doubleClickTime = 0.3f;

    private bool m_Pressed;
    private bool m_LongClicked;
    private float m_DownTime;
    private float m_LastClickTime = -1f;

    /// <summary>
    /// These three listener methods change only onClick.
    /// </summary>
    public void AddListener(VoidDelegate action)
    {
        onClick += action;
    }

    public void RemoveListener(VoidDelegate action)
    {
        onClick -= action;
    }

    public void RemoveAllListeners()
    {
        onClick = null;
    }

    private void Fire(VoidDelegate action)
    {
        if (action != null && IsInteractable())
        {
            action(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        Fire(onEnter);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Leaving clears the press, so a release after leaving gives no click, and Update stops
        // firing onPress.
        m_Pressed = false;
        Fire(onExit);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        m_Pressed = true;
        m_LongClicked = false;
        m_DownTime = Time.unscaledTime;
        Fire(onDown);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Read before m_Pressed is reset below.
        bool click = m_Pressed && !m_LongClicked;
        m_Pressed = false;
        Fire(onUp);
        if (!click)
        {
            return;
        }
        Fire(onClick);
        float now = Time.unscaledTime;
        // Clicks at 1.0 and 1.25 with doubleClickTime 0.3 give onClick twice, then onDoubleClick.
        // The reset to -1 makes a third click at 1.4 start a new pair.
        if (m_LastClickTime >= 0f && now - m_LastClickTime <= doubleClickTime)
        {
            m_LastClickTime = -1f;
            Fire(onDoubleClick);
        }
        else
        {
            m_LastClickTime = now;
        }
    }

    void Update()
    {
        if (!m_Pressed)
        {
            return;
        }
        Fire(onPress);
        // Pressed at 2.0 with longClickTime 0.5, this fires in the first frame at or after 2.5.
        if (!m_LongClicked && Time.unscaledTime - m_DownTime >= longClickTime)
        {
            m_LongClicked = true;
            Fire(onLongClick);
        }
    }
}
