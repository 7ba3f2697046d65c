/*
 * Follows one pointer, touch 0 when there is any touch and otherwise the left mouse button, and
 * turns it into callbacks once per frame. Register methods add to static multicast delegates and
 * create the hidden object kept across scenes on first use. Update fills the shared Info and
 * passes it to the callbacks. A press fires start, each held frame fires move or stationary, and a
 * release fires release and then at most one of tap or a swipe direction.
 */
using UnityEngine;

namespace TALVORA.Touch
{
	/// <summary>
	/// 画面タッチの通知
	///   一本目の指( タッチが無い時はマウスの左ボタン )を毎フレーム見て、
	///   押した/動いた/止まっている/離した/タップ/フリック を登録された関数に知らせる。
	///   最初の登録で見えないオブジェクトを作り、その Update で調べる。
	/// </summary>
	public class Manager : MonoBehaviour
	{
		public delegate void SingleAction(Info info);

		// タップとみなす最大の時間( 秒 )と移動量( 画面の短い辺に対する割合 )
		private const float TAP_TIME = 0.5f;
		private const float TAP_RANGE = 0.03f;
		// フリックとみなす最小の移動量( 画面の短い辺に対する割合 )
		private const float SWIPE_RANGE = 0.1f;

		private static Manager instance;

		private static SingleAction onTap;
		private static SingleAction onStart;
		private static SingleAction onRelease;
		private static SingleAction onStationary;
		private static SingleAction onMove;
		private static SingleAction onSwipeUp;
		private static SingleAction onSwipeDown;
		private static SingleAction onSwipeLeft;
		private static SingleAction onSwipeRight;

		private Info info = new Info();
		/// <summary>
		/// True from a down frame to the matching up frame; other frames are ignored while it is
		/// false.
		/// </summary>
		private bool pressed = false;
		private float pressTime = 0f;

		public static void RegisterTap(SingleAction action) { Mount(); onTap += action; }
		/// <summary>
		/// Unregistering leaves the hidden object in place.
		/// </summary>
		public static void UnRegisterTap(SingleAction action) { onTap -= action; }
		public static void RegisterStart(SingleAction action) { Mount(); onStart += action; }
		public static void UnRegisterStart(SingleAction action) { onStart -= action; }
		public static void RegisterRelease(SingleAction action) { Mount(); onRelease += action; }
		public static void UnRegisterRelease(SingleAction action) { onRelease -= action; }
		public static void RegisterStationary(SingleAction action) { Mount(); onStationary += action; }
		public static void UnRegisterStationary(SingleAction action) { onStationary -= action; }
		public static void RegisterMove(SingleAction action) { Mount(); onMove += action; }
		public static void UnRegisterMove(SingleAction action) { onMove -= action; }
		public static void RegisterSwipeUp(SingleAction action) { Mount(); onSwipeUp += action; }
		public static void UnRegisterSwipeUp(SingleAction action) { onSwipeUp -= action; }
		public static void RegisterSwipeDown(SingleAction action) { Mount(); onSwipeDown += action; }
		public static void UnRegisterSwipeDown(SingleAction action) { onSwipeDown -= action; }
		public static void RegisterSwipeLeft(SingleAction action) { Mount(); onSwipeLeft += action; }
		public static void UnRegisterSwipeLeft(SingleAction action) { onSwipeLeft -= action; }
		public static void RegisterSwipeRight(SingleAction action) { Mount(); onSwipeRight += action; }
		public static void UnRegisterSwipeRight(SingleAction action) { onSwipeRight -= action; }

		private static void Mount()
		{
			if (instance != null)
			{
				return;
			}
			GameObject go = new GameObject("TALVORA.Touch.Manager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<Manager>();
		}

		private static void Call(SingleAction action, Info info)
		{
			if (action != null)
			{
				action(info);
			}
		}

		private void Update()
		{
			bool down;
			bool up;
			bool hold;
			Vector2 position;

			if (Input.touchCount > 0)
			{
				UnityEngine.Touch touch = Input.GetTouch(0);
				position = touch.position;
				down = touch.phase == TouchPhase.Began;
				up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				hold = !down && !up;
			}
			else
			{
				position = Input.mousePosition;
				down = Input.GetMouseButtonDown(0);
				// Also counts a release when the button was pressed but is no longer held and
				// GetMouseButtonUp did not report it.
				up = Input.GetMouseButtonUp(0) || (pressed && !Input.GetMouseButton(0));
				hold = !down && !up && Input.GetMouseButton(0);
			}

			// The down frame only resets the state and fires start, so start is never combined
			// with move in the same frame.
			if (down)
			{
				pressed = true;
				pressTime = 0f;
				info.InitPosition = position;
				info.CurrentPosition = position;
				info.DeltaPosition = Vector2.zero;
				info.Direction = Vector2.zero;
				info.Speed = 0f;
				Call(onStart, info);
				return;
			}

			if (!pressed)
			{
				return;
			}

			// Unscaled time keeps tap timing independent of Time.timeScale.
			float dt = UnityEngine.Time.unscaledDeltaTime;
			pressTime += dt;
			Vector2 delta = position - info.CurrentPosition;
			info.DeltaPosition = delta;
			info.CurrentPosition = position;
			// Speed is in pixels per second, or 0 when the frame time is 0.
			info.Speed = dt > 0f ? delta.magnitude / dt : 0f;

			// Direction and gestures are measured from the press point, not from the previous
			// frame.
			Vector2 moved = position - info.InitPosition;
			info.Direction = moved.normalized;

			if (hold)
			{
				// Move when the position changed since the last frame; otherwise stationary.
				Call(delta.sqrMagnitude > 0f ? onMove : onStationary, info);
				return;
			}

			if (up)
			{
				pressed = false;
				Call(onRelease, info);

				// Thresholds scale with the shorter screen side. On 1080×1920 the size is 1080, so
				// a tap is at most 32.4 px within 0.5 s and a swipe at least 108 px. A release
				// between the two, or a long press that barely moves, fires only release.
				float size = Mathf.Min(Screen.width, Screen.height);
				float length = moved.magnitude;
				if (pressTime <= TAP_TIME && length <= size * TAP_RANGE)
				{
					Call(onTap, info);
				}
				else if (length >= size * SWIPE_RANGE)
				{
					// The larger axis decides, and ties go vertical; positive y is up because
					// Unity screen coordinates start at the bottom-left.
					if (Mathf.Abs(moved.x) > Mathf.Abs(moved.y))
					{
						Call(moved.x > 0f ? onSwipeRight : onSwipeLeft, info);
					}
					else
					{
						Call(moved.y > 0f ? onSwipeUp : onSwipeDown, info);
					}
				}
			}
		}
	}
}
