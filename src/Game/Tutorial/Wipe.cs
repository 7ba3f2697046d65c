/*
 * Shows a cut-out overlay that highlights one tutorial target. It forwards clicks and long presses
 * on that target only after the entry animation has settled. Only one overlay exists at a time,
 * through the static instance. LateUpdate keeps the cut-out on the target every frame, mapping it
 * from a scene camera into UI space when a camera is given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;

namespace Peltevex.Game.Tutorial
{
	/// <summary>
	/// ウィンドウのくり抜きを行って
	/// チュートリアル指定のボタンを目立たせる
	/// </summary>
	public class Wipe : MonoBehaviour
	{
		/// <summary>
		/// While this is set, Create refuses to make another overlay. Remove clears it.
		/// </summary>
		private static Wipe instance = null;

		/// <summary>
		/// チュートリアルターゲットクリック時のSystem.Action
		/// </summary>
		public System.Action onClick = null;
		public System.Action onLongPress = null;
		public System.Action onAnimEnd = null;

		/// <summary>
		/// くり抜きのサイズ
		/// </summary>
		public enum Size
		{
			S,
			M,
			L,
			SP
		}

		[SerializeField] RectTransform rtrsPoint = null;
		[SerializeField] Image wall = null;
		[SerializeField] Image[] imgs = null;
		[SerializeField] Button btn = null;
		[SerializeField] Animator anim = null;
		[SerializeField] Common.UI.LongPressEvent evt = null;

		private Transform target = null;
		private Camera cam = null;
		private Vector2 offset = Vector2.zero;

		public static Wipe Create( Transform root, Transform target, Vector2 offset, Camera cam = null, Sprite spr = null, Size size = Size.S, string group = null, Layer layer = Layer.UI, RectTransform rtrs = null, bool is_long_press = false )
		{
			// A second Create returns null and leaves the existing overlay untouched.
			if( instance != null )
				return null;

			instance = Sys.UI.Manager.Create<Wipe>( "Prefabs/Tutorial/wipe", root, group, null, layer );
			instance.Setup( target, offset, cam, spr, size, rtrs, is_long_press );
			return instance;
		}

		/// <summary>
		/// チュートリアル用ウィンドウを消す
		/// </summary>
		public static void Remove()
		{
			if( instance == null )
			{
				return;
			}

			Destroy( instance.gameObject );
			instance = null;
		}

		public Transform ReturnBtnTrs()
		{
			return btn.transform;
		}

		public void RaycastOff()
		{
				// With both raycast targets off, the wall and button no longer block input beneath
				// the overlay.
				wall.raycastTarget = false;
				btn.image.raycastTarget = false;
		}

		private void Setup( Transform target, Vector2 offset, Camera cam, Sprite spr, Size size, RectTransform rtrs, bool is_long_press )
		{
			if( spr != null )
			{
				foreach( Image s in imgs )
				{
					s.sprite = spr;
				}

			}
			// S, M and L give square cut-outs of 200, 300 and 400 units. SP copies rtrs.sizeDelta
			// and switches to sliced drawing, so it needs a non-null rtrs.
			foreach( Image s in imgs )
			{
				switch( size )
				{
					case Size.S:
						s.rectTransform.sizeDelta = new Vector2( 200f, 200f );
						break;
					case Size.M:
						s.rectTransform.sizeDelta = new Vector2( 300f, 300f );
						break;
					case Size.L:
						s.rectTransform.sizeDelta = new Vector2( 400f, 400f );
						break;
					case Size.SP:
						s.rectTransform.sizeDelta = rtrs.sizeDelta;
						s.type = Image.Type.Sliced;
						break;
					default:
						break;
				}
			}

			this.target = target;
			this.cam = cam;
			this.offset = offset;

			// Taps are ignored unless animator layer 0 is in "tuto_wipe_stay", so presses during
			// the entry animation do nothing.
			btn.onClick.AddListener( () => {
				if( this.onClick != null )
				{
					if( anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "tuto_wipe_stay" ) )
					{
						this.onClick();
					}
				}
			} );

			evt.isLongPressView = is_long_press;
			evt.onLongPress.AddListener( () => {
				if( this.onLongPress != null )
				{
					if( anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "tuto_wipe_stay" ) )
					{
						this.onLongPress();
					}
				}
			} );

			anim.SetTrigger( "entry" );
		}

		private void LateUpdate()
		{
			if( target != null )
			{
				if( cam != null )
				{
					// The target's position is taken to viewport space through its own camera,
					// then back to world space through the UI camera. This places a target seen by
					// a scene camera at the matching spot on the UI.
					Vector3 viewpos = cam.WorldToViewportPoint( target.position );
					Vector3 pos = Manager.CameraUI.ViewportToWorldPoint( viewpos );
					rtrsPoint.position = pos;
					var tmpPos = rtrsPoint.localPosition;
					rtrsPoint.localPosition = ( Vector2 )tmpPos + offset;
				}
				else
				{
					rtrsPoint.position = target.position;
					var tmpPos = rtrsPoint.localPosition;
					rtrsPoint.localPosition = ( Vector2 )tmpPos + offset;
				}
			}
			else
			{
				var tmpPos = rtrsPoint.localPosition;
				// With no target the offset is added to the current position once and then
				// cleared, so the cut-out stays at the shifted spot.
				rtrsPoint.localPosition = ( Vector2 )tmpPos + offset;
				offset = Vector2.zero;
			}

			// onAnimEnd fires once when the stay state is reached and is then cleared.
			if( onAnimEnd != null & anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "tuto_wipe_stay" ))
			{
				onAnimEnd();
				onAnimEnd = null;
			}
		}
	}
}
