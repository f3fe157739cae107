/*
 * Declares nested types that share ScrollRect's names; new hides the inherited ones inside this
 * class, and DirectionType adds a horizontal or vertical choice.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A ScrollRect with its own movement, scrollbar and direction settings.
    /// </summary>
    public class GUIScrollRect : ScrollRect
    {
        public new enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped,
        }

        public new enum ScrollbarVisibility
        {
            Permanent,
            AutoHide,
            AutoHideAndExpandViewport,
        }

        public enum DirectionType
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// Serializable so the event can be shown and stored in the Inspector.
        /// </summary>
        [System.Serializable]
        public new class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
