/*
 * Turns a unit or model proxy by horizontal pointer drags and keeps it spinning after release.
 * OnBeginDrag starts a drag, and OnDrag feeds each pixel delta into the proxy's angle. OnEndDrag
 * turns the last delta into a release speed, which Update reduces by acer per second until it
 * reaches zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggerRotation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Deceleration applied to the release speed, in units per second.
    /// </summary>
    public float acer = 16;
    protected bool isDragging = false;
    protected Vector2 lastMousePos;
    protected float dragUpSpeed = 0;
    protected Vector2 delta;

    public BaseUnitProxy dragger=null;
    public ModelProxy modeldragger = null;

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        lastMousePos = eventData.position;
    }

    public void OnDisable()
    {
        // Disabling stops any remaining spin.
        dragUpSpeed = 0;
    }

    public void Destroy()
    {
        dragger = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        delta = eventData.position - lastMousePos;
        lastMousePos = eventData.position;
        if(isDragging)
        {
            OnDragUpdate(delta);
        }
    }

    protected void OnDragUpdate( Vector2 scrollDelta)
    {
        // dragger takes precedence, so modeldragger only turns when dragger is null; a rightward
        // (positive x) delta lowers the angle.
        if (dragger != null)
        {
            dragger.angle -= delta.x;
        }
        else if (modeldragger != null)
        {
            modeldragger.angle -= delta.x;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The release speed is the last horizontal drag movement scaled by 0.1. For example, 50
        // pixels gives a speed of 5.
        dragUpSpeed = delta.x * 0.1f;
        isDragging = false;
    }

    protected void Update()
    {
        if (!isDragging && dragUpSpeed != 0)
        {
            // The speed moves toward zero by acer * deltaTime and is clamped so it never crosses
            // zero; for example, a speed of 5 with acer 16 stops after about 0.31 s.
            if (dragUpSpeed > 0)
            {
                dragUpSpeed -= acer * Time.deltaTime;
                if (dragUpSpeed < 0) dragUpSpeed = 0;
            }
            else
            {
                dragUpSpeed += acer * Time.deltaTime;
                if (dragUpSpeed > 0) dragUpSpeed = 0;
            }
            // The decayed speed is applied as the whole delta for this frame.
            delta.x = dragUpSpeed;
            OnDragUpdate(delta);
        }
    }
}
