/*
 * Tracks whether a pointer is held down on this element and is still over it, using EventSystem
 * events. IsPressed is true only while both flags hold and the component is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButtonPressed : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
	public bool isPointerDown = false;
	public bool isPointerInside = false;

	public bool IsPressed()
	{
		if (!IsActive())
		{
			return false;
		}

		return (isPointerInside && isPointerDown);
	}

	/// <summary>
	/// Flags are cleared because up and exit events can be missed while disabled, which would
	/// otherwise leave the button stuck pressed after re-enabling.
	/// </summary>
	protected override void OnDisable()
	{
		isPointerDown = false;
		isPointerInside = false;
		base.OnDisable();
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
	}

	public virtual void OnPointerEnter (PointerEventData eventData)
	{
		isPointerInside = true;
	}

	public virtual void OnPointerExit (PointerEventData eventData)
	{
		isPointerInside = false;
	}
}
