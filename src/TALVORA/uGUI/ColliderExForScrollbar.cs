using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TALVORA.uGUI
{
	[RequireComponent(typeof(Scrollbar))]
	public class ColliderExForScrollbar : ColliderEx, IPointerDownHandler, IPointerUpHandler
	{
		#region default

		// scrollbar
		protected Scrollbar scrb;

		#endregion

		#region override
		
		#region mouse event

		/// <summary>
		/// Passes presses that the Scrollbar does not already receive through this object's
		/// hierarchy on to the Scrollbar, as if it had been pressed directly.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			GameObject hit = eventData.pointerCurrentRaycast.gameObject;
			if (hit == null || !hit.transform.IsChildOf(transform))
				scrb.OnPointerDown(eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
            scrb.OnPointerUp(eventData);
		}

		#endregion

		#region ex

		protected override void Awake()
		{
			base.Awake();
			// base.Awake still builds the collider child; RequireComponent guarantees this lookup
			// finds a Scrollbar.
			scrb = GetComponent<Scrollbar>();
		}

		#endregion

		#endregion
	}
}
