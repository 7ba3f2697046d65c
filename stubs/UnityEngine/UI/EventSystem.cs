// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: holds the current selection; no pointer exists, so nothing is under it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject firstSelectedGameObject;
        GameObject m_Selected;
        bool m_Selecting;

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call during a selection change returns silently in this stub, unlike Unity,
            // which also logs an error.
            if (m_Selecting || selected == m_Selected) return;
            m_Selecting = true;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
            m_Selected = selected;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
            m_Selecting = false;
        }

        protected override void Start()
        {
            if (firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
        }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            // Disabling the current system leaves current null in this stub, unlike Unity, which
            // hands current to another enabled EventSystem if there is one.
            if (current == this) current = null;
        }

        // As the input module does, the selected object gets OnUpdateSelected once a frame.
        protected virtual void Update()
        {
            if (current != this) return;
            if (m_Selected != null) ExecuteEvents.Execute(m_Selected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
        }
    }
}
