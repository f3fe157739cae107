/*
 * Moves a UI element with the pointer inside its parent, clamping its center so that the element's
 * whole rect stays within the parent's half extents, measured from the parent's middle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GUIDragDropItem : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    RectTransform rect;

    float maxX, maxY;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        // The parent's half extents are read once, so later resizes of the parent are not seen.
        maxX = rect.parent.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
        maxY = rect.parent.GetComponent<RectTransform>().sizeDelta.y * 0.5f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A centered pivot makes the half-size clamp measure from the item's middle.
        rect.pivot = new Vector2(0.5f, 0.5f);
        // Uses the current mouse position, mapped through the UI camera into parent-local space.
        Vector3 pos = UIRoot.uiCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector3 localPos = transform.parent.InverseTransformPoint(pos);

        float x, y;

        // Example: a parent 400 wide gives maxX 200, so a 100-wide item is held to x between -150
        // and 150.
        if (Mathf.Abs(localPos.x) + rect.sizeDelta.x * 0.5f >= maxX)
        {
            if (localPos.x < 0)
                x = -(maxX - rect.sizeDelta.x * 0.5f);
            else
                x = maxX - rect.sizeDelta.x * 0.5f;
        }
        else
        {
            x = localPos.x;
        }
        if (Mathf.Abs(localPos.y) + rect.sizeDelta.y * 0.5f >= maxY)
        {
            if (localPos.y < 0)
                y = -(maxY - rect.sizeDelta.y * 0.5f);
            else
                y = maxY - rect.sizeDelta.y * 0.5f;
        }
        else
        {
            y = localPos.y;
        }

        rect.anchoredPosition = new Vector2(x, y);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
