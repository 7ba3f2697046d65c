/*
 * Keeps a hidden child hit area in step with this RectTransform. Awake creates the child with a
 * GraphicCast, and each LateUpdate sizes it to this rect and applies the offset, scale and Z
 * rotation settings.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	[RequireComponent(typeof(RectTransform))]
	public class ColliderEx : MonoBehaviour
	{
		#region default

		// rect transform
		protected RectTransform rtrs;

		// scale
		[SerializeField]
		protected Vector2 scale = Vector2.one;

		// offset
		[SerializeField]
		protected Vector2 offset = Vector2.zero;

		// rotate
		[SerializeField]
		protected float rotate = 0f;

		#endregion

		#region base

		public Vector2 Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		public Vector2 Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public float Rotate
		{
			get
			{
				return rotate;
			}
			set
			{
				rotate = value;
			}
		}

		protected virtual RectTransform CachedRectTransform
		{
			get
			{
				if (rtrs == null)
				{
					rtrs = GetComponent<RectTransform>();
				}
				return rtrs;
			}
		}

		#endregion

		#region override

		protected RectTransform rtrsCollider;
		protected virtual void Awake()
		{
			// GraphicCast draws no mesh, so the child is a raycast target with no visible output.
			rtrsCollider = new GameObject("collider", typeof(RectTransform), typeof(GraphicCast)).GetComponent<RectTransform>();
			rtrsCollider.SetParent(transform);
			// HideAndDontSave keeps the child out of the hierarchy view and out of saved scenes.
			rtrsCollider.gameObject.hideFlags = HideFlags.HideAndDontSave;
		}

		protected virtual void LateUpdate()
		{
			// Copied every frame so the child follows size changes of this rect; rotate is in
			// degrees about Z.
			rtrsCollider.sizeDelta = CachedRectTransform.rect.size;
			rtrsCollider.anchoredPosition = offset;
			rtrsCollider.localScale = scale;
			rtrsCollider.localEulerAngles = new Vector3(0f, 0f, rotate);
		}

		#endregion
	}
}
