/*
 * Scales this object's local x and y once at start so a layout designed at baseWidth by baseHeight
 * fits the canvas, using width or height as the reference according to which aspect ratio is
 * wider.
 */
using UnityEngine;

namespace TALVORA.uGUI
{
	public class ScreenAdjuster : MonoBehaviour
	{
		enum ScalingMode
		{
			BothCase,
			LongerWidthCase,
			LongerHeightCase,
		}

		[SerializeField]
		private Canvas canvas;
		[SerializeField]
		private float baseWidth = 640;
		[SerializeField]
		private float baseHeight = 1136;

		[SerializeField]
		private ScalingMode scaleMode;

		private RectTransform rtrs;

		void Awake()
		{
			if(canvas == null)
			{
				canvas = GetComponentInParent<Canvas>();
			}

			// Without a canvas there is nothing to measure, so the component removes itself.
			if(canvas == null)
			{
				Destroy(this);
				return;
			}

			rtrs = canvas.GetComponent<RectTransform>();
		}

		// Use this for initialization
		void Start()
		{
			float baseAspect = baseWidth / baseHeight;
			float screenAspect = rtrs.rect.width / rtrs.rect.height;

			float scale = 1.0f;

			// For example, with a 640x1136 base (about 0.56) and a 1200x1600 canvas (0.75), the
			// screen is wider, so scale is 1200/640 = 1.875, or stays 1 in LongerHeightCase.
			if(baseAspect < screenAspect)
			{
				if(scaleMode != ScalingMode.LongerHeightCase)
				{
					scale = rtrs.rect.width / baseWidth;
				}
			}
			else
			{
				if(scaleMode != ScalingMode.LongerWidthCase)
				{
					scale = rtrs.rect.height / baseHeight;
				}
			}

			Vector3 s = transform.localScale;
			s = new Vector3(s.x * scale, s.y * scale, s.z);
			transform.localScale = s;
		}

		// Update is called once per frame
		void Update()
		{

		}

		void OnDestroy()
		{
			
		}

	}
}
