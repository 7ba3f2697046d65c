/*
 * Turns pointer events on an invisible Graphic into tap and long-press callbacks. pointerDown
 * tracks whether the current press can still become a tap or a long press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TALVORA.uGUI;
namespace Peltevex.Utility {
	public class EventTrigger : UnityEngine.UI.Graphic, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {

		public UnityAction onPointerDown = null;
		public UnityAction onPointerUp = null;
		public UnityAction onClick = null;
		public UnityAction onLongPress = null;

		bool pointerDown = false;
		float timer = 0f;

		/// <summary>
		/// Both the EventSystem click and OnPointerUp call this; clearing pointerDown makes onClick
		/// fire at most once per press.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if(pointerDown) {
				// Itemをタップした時
				if (onClick != null) {
					onClick();
				}
				
				pointerDown = false;
			}
		}

		public void OnPointerDown(PointerEventData eventData) {
			if(onPointerDown != null) {
				onPointerDown();
			}

			pointerDown = true;
			timer = 0f;
		}

		public void OnPointerExit(PointerEventData eventData) {
			// Leaving the area cancels both the tap and the long press.
			pointerDown = false;
		}

		public void OnPointerUp(PointerEventData eventData) {
			if(onPointerUp != null) {
				onPointerUp();
			}
			OnPointerClick(eventData);
		}

		protected override void OnPopulateMesh(VertexHelper vh) {
			// The empty mesh draws nothing, yet the Graphic still receives raycasts.
			vh.Clear();
		}

		void Update() {
			if(pointerDown == false) {
				return;
			}

			if(onLongPress == null) {
				return;
			}

			timer += Time.unscaledDeltaTime;
			// Unscaled time makes a hold over 0.5 s fire even while timeScale is 0; pointerDown is
			// cleared first so the release does not also fire onClick.
			if(timer > 0.5f) {
				pointerDown = false;
				onLongPress();
			}
		}
	}

}
