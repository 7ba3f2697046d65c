// Stand-in for Unity's UnityEngine.UI.Selectable (with ColorBlock and AnimationTriggers): interactable state and press transitions.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color32(255, 255, 255, 255),
                    highlightedColor = new Color32(245, 245, 245, 255),
                    pressedColor = new Color32(200, 200, 200, 255),
                    selectedColor = new Color32(245, 245, 245, 255),
                    disabledColor = new Color32(200, 200, 200, 128),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    [Serializable]
    public class AnimationTriggers
    {
        public string normalTrigger = "Normal";
        public string highlightedTrigger = "Highlighted";
        public string pressedTrigger = "Pressed";
        public string selectedTrigger = "Selected";
        public string disabledTrigger = "Disabled";
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        bool isPointerInside, isPointerDown, hasSelection;

        /// <summary>
        /// The setter only stores the value; Unity's setter also reapplies the current state when
        /// the transition changes, so here the graphic keeps its old look until the next state
        /// change.
        /// </summary>
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        /// <summary>
        /// Unity's setter also reapplies the current state when the triggers change; this stub only
        /// stores them.
        /// </summary>
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
        /// <summary>
        /// Unity's setter also clears the EventSystem's selection when this object is the one
        /// selected and becomes non-interactable; this stub only reapplies the state, so the object
        /// stays selected.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); } }
        public Graphic targetGraphic
        {
            get
            {
                // A blank placeholder object has no graphic wired up; its own Graphic stands in, as Unity's Reset would pick.
                if (m_TargetGraphic == null && gameObject != null && gameObject.placeholder) m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; OnSetProperty(); }
        }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        // Unlike Unity, interactable is not cached from the CanvasGroups but looked up each time.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

        /// <summary>
        /// Unity's OnEnable also sets hasSelection when the EventSystem already has this object
        /// selected; here such an object shows Normal until OnSelect arrives.
        /// </summary>
        protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }
        /// <summary>
        /// Only the flags are cleared: Unity also resets the look at once on disable (the tint to
        /// white, or the sprite or the normal trigger), while here the last colour stays on the
        /// graphic.
        /// </summary>
        protected override void OnDisable() { isPointerInside = isPointerDown = hasSelection = false; }

        // Colour tints and animator triggers take effect at once; sprite swaps are not shown.
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy) return;
            if (m_Transition == Transition.ColorTint)
            {
                if (m_TargetGraphic == null) return;
                Color c;
                switch (state)
                {
                    case SelectionState.Highlighted: c = m_Colors.highlightedColor; break;
                    case SelectionState.Pressed: c = m_Colors.pressedColor; break;
                    case SelectionState.Selected: c = m_Colors.selectedColor; break;
                    case SelectionState.Disabled: c = m_Colors.disabledColor; break;
                    default: c = m_Colors.normalColor; break;
                }
                m_TargetGraphic.CrossFadeColor(c * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true, true);
            }
            else if (m_Transition == Transition.Animation)
            {
                var a = GetComponent<Animator>();
                if (a == null || m_AnimationTriggers == null) return;
                string trigger;
                switch (state)
                {
                    case SelectionState.Highlighted: trigger = m_AnimationTriggers.highlightedTrigger; break;
                    case SelectionState.Pressed: trigger = m_AnimationTriggers.pressedTrigger; break;
                    case SelectionState.Selected: trigger = m_AnimationTriggers.selectedTrigger; break;
                    case SelectionState.Disabled: trigger = m_AnimationTriggers.disabledTrigger; break;
                    default: trigger = m_AnimationTriggers.normalTrigger; break;
                }
                if (string.IsNullOrEmpty(trigger)) return;
                a.ResetTrigger(m_AnimationTriggers.normalTrigger);
                a.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
                a.ResetTrigger(m_AnimationTriggers.pressedTrigger);
                a.ResetTrigger(m_AnimationTriggers.selectedTrigger);
                a.ResetTrigger(m_AnimationTriggers.disabledTrigger);
                a.SetTrigger(trigger);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // A null eventData counts as a left-button press in this stub; Unity reads its button
            // and would throw.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            // Unity also requires the navigation mode to be other than None before selecting on
            // press; this stub has no such check.
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; DoStateTransition(currentSelectionState, false); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; DoStateTransition(currentSelectionState, false); }
    }
}
