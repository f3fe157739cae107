// An on-screen joystick: dragging moves the stick within range around its start and gives a
// direction in [-1, 1] on the allowed axes.
using UnityEngine;
using UnityEngine.EventSystems;

public class UIJoyStick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public enum AxisOption
    {
        Both,
        OnlyHorizontal,
        OnlyVertical,
    }

    public AxisOption axesToUse = AxisOption.Both;
    public float range = 100f;
    public RectTransform stick;
    public Vector2 direction;

    private Vector2 m_Start;

    public void OnPointerDown(PointerEventData eventData)
    {
        m_Start = eventData.position;
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - m_Start;
        if (axesToUse == AxisOption.OnlyVertical)
        {
            delta.x = 0f;
        }
        else if (axesToUse == AxisOption.OnlyHorizontal)
        {
            delta.y = 0f;
        }
        delta = Vector2.ClampMagnitude(delta, range);
        direction = range > 0f ? delta / range : Vector2.zero;
        if (stick != null)
        {
            stick.anchoredPosition = delta;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        direction = Vector2.zero;
        if (stick != null)
        {
            stick.anchoredPosition = Vector2.zero;
        }
    }
}
