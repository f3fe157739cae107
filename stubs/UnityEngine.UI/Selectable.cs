// Stand-ins for Unity's Selectable, Button and Toggle: pointer events drive the state (colour tint of the target
// graphic) and the click/value events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        bool m_PointerInside, m_PointerDown, m_HasSelection;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; Evaluate(false); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; Evaluate(true); } }
        public Image image { get { return m_TargetGraphic as Image; } set { targetGraphic = value; } }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                    return SelectionState.Disabled;
                if (m_PointerDown && m_PointerInside)
                    return SelectionState.Pressed;
                return m_PointerInside || m_HasSelection ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Evaluate(true);
        }

        protected override void OnDisable()
        {
            m_PointerInside = m_PointerDown = m_HasSelection = false;
            Evaluate(true);
            base.OnDisable();
        }

        // Interactable and not blocked by a CanvasGroup (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled)
                        continue;
                    if (!g.interactable)
                        return false;
                    if (g.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        protected void Evaluate(bool instant)
        {
            DoStateTransition(currentSelectionState, instant);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            // Only ColorTint changes anything in this stub, and SpriteSwap and Animation do
            // nothing, whereas Unity's Selectable swaps the target image's sprite or sets animator
            // triggers for those transitions.
            if (transition != Transition.ColorTint || m_TargetGraphic == null)
                return;
            Color c = state == SelectionState.Pressed ? colors.pressedColor
                : state == SelectionState.Highlighted ? colors.highlightedColor
                : state == SelectionState.Disabled ? colors.disabledColor : colors.normalColor;
            m_TargetGraphic.CrossFadeColor(c * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_PointerDown = true;
            Evaluate(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            m_PointerDown = false;
            Evaluate(false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; Evaluate(false); }
        public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; Evaluate(false); }
        public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; Evaluate(false); }
        public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; Evaluate(false); }
    }

    /// <summary>
    /// Only a left pointer click presses this button, while Unity's Button also implements
    /// ISubmitHandler, so a submit input on the selected button invokes onClick there.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                Press();
        }
    }

    /// <summary>
    /// This toggle has no group and ignores submit input, whereas Unity's Toggle can belong to a
    /// ToggleGroup that keeps one toggle on and also flips on a submit event.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None, Fade }
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback && onValueChanged != null)
                onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect(bool instant)
        {
            if (graphic != null)
                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            PlayEffect(true);
        }

        void InternalToggle()
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                InternalToggle();
        }
    }
}
