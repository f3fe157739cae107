// Stand-in for Unity's EventSystem and its event data: raycasts test the screen point against the rects of the
// enabled raycast-target graphics (see Graphic); selection sends select/deselect events.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position;
        public Vector2 pressPosition;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Camera pressEventCamera { get { return null; } }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        GameObject m_Selected;
        bool m_Selecting;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A call made while a selection is already in progress is silently ignored in this
            // stub, whereas Unity logs an error for it.
            if (m_Selecting || selected == m_Selected)
                return;
            m_Selecting = true;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
            m_Selected = selected;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
            m_Selecting = false;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Graphic.RaycastAll(eventData.position, raycastResults);
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        // -1 is the mouse, or the first touch while one is down; 0 and up are touch indices.
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 pos = Input.mousePosition;
            if (pointerId >= 0 || Input.touchCount > 0)
            {
                int i = pointerId < 0 ? 0 : pointerId;
                if (i >= Input.touchCount)
                    return false;
                pos = Input.GetTouch(i).position;
            }
            var results = new List<RaycastResult>();
            Graphic.RaycastAll(pos, results);
            return results.Count > 0;
        }
    }
}
