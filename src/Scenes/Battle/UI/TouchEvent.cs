/*
 * Turns pointer down and up on this UI object into a pressing flag and three callbacks.
 * OnBeginPress and OnPress(true) fire on down; OnEndPress and OnPress(false) fire on up. The flag
 * is set before the callbacks run, so IsPressing already has the new value inside them. Each
 * callback is optional.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Peltevex.Scenes.Battle.UI
{
    public class TouchEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        private bool isPressing_;

        public Action<bool> OnPress;
        public System.Action OnBeginPress;
        public System.Action OnEndPress;

        public bool IsPressing{
            get { return isPressing_; }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressing_ = true;

            if(OnBeginPress != null) { OnBeginPress(); }

            if (OnPress != null) { OnPress(true); }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressing_ = false;

            if(OnEndPress != null) { OnEndPress(); }

            if (OnPress != null) { OnPress(false); }
        }

		public void OnBeginDrag(PointerEventData eventData)
		{
        }

        public void OnEndDrag(PointerEventData eventData)
		{
        }

        public void OnDrag(PointerEventData eventData)
		{
        }

        private void Awake()
        {

        }

        private void Start()
        {

        }

        private void Update()
        {

        }

        private void OnDestroy()
        {

        }
    }
}
