// Stand-in for the uTools tweening components (uTools.uTweener, uTweenAlpha, uTweenPosition, uTweenScale,
// uTweenAnchoredPosition), beyond the enums and uIPointHandler in src/uTools. Rule: tweens take no time.
// An enabled tweener, on its next Update, jumps to its end value (to; from when played in reverse),
// disables itself and fires onFinished; Play/RePlay/Begin enable it again. PlayDirection is declared in
// src/uTools (the game's assembly), so Play and RePlay take it as System.Enum and read its number:
// -1 reverse, 0 toggle (the other way from last time), 1 forward.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace uTools
{
	public abstract class uTweener : MonoBehaviour
	{
		public float delay;
		public float duration = 1f;
		public UnityEvent onFinished = new UnityEvent();

		protected bool forward = true;

		public void Play(Enum direction)
		{
			int d = Convert.ToInt32(direction);
			forward = d == 0 ? !forward : d > 0;
			enabled = true;
		}

		public void RePlay(Enum direction)
		{
			Play(direction);
			ToStart();
		}

		protected abstract void ToStart();
		protected abstract void ToEnd();

		void Update()
		{
			ToEnd();
			enabled = false;
			onFinished.Invoke();
		}
	}

	public abstract class uTweenValue<T> : uTweener
	{
		public T from;
		public T to;

		protected abstract T value { get; set; }

		protected override void ToStart() { value = forward ? from : to; }
		protected override void ToEnd() { value = forward ? to : from; }

		public void SetStartToCurrentValue() { from = value; }
		public void SetEndToCurrentValue() { to = value; }

		protected static TTween Begin<TTween>(GameObject go, T from, T to, float duration, float delay) where TTween : uTweenValue<T>
		{
			var tween = go.GetComponent<TTween>();
			if (tween == null)
				tween = go.AddComponent<TTween>();
			tween.from = from;
			tween.to = to;
			tween.duration = duration;
			tween.delay = delay;
			tween.forward = true;
			tween.ToStart();
			tween.enabled = true;
			return tween;
		}
	}

	public class uTweenAlpha : uTweenValue<float>
	{
		public uTweenAlpha() { from = 0f; to = 1f; }

		/// <summary>The alpha of this object's CanvasGroup, else of its Graphic.</summary>
		protected override float value
		{
			get
			{
				CanvasGroup group;
				Graphic graphic;
				if (TryGetComponent(out group)) return group.alpha;
				if (TryGetComponent(out graphic)) return graphic.color.a;
				return 1f;
			}
			set
			{
				CanvasGroup group;
				Graphic graphic;
				if (TryGetComponent(out group))
					group.alpha = value;
				else if (TryGetComponent(out graphic))
				{
					var c = graphic.color;
					c.a = value;
					graphic.color = c;
				}
			}
		}
	}

	public class uTweenPosition : uTweenValue<Vector3>
	{
		protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

		public static uTweenPosition Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenPosition>(go, from, to, duration, delay);
		}
	}

	public class uTweenScale : uTweenValue<Vector3>
	{
		public uTweenScale() { from = Vector3.one; to = Vector3.one; }

		protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

		public static uTweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenScale>(go, from, to, duration, delay);
		}
	}

	public class uTweenAnchoredPosition : uTweenValue<Vector2>
	{
		protected override Vector2 value
		{
			get { var rt = transform as RectTransform; return rt != null ? rt.anchoredPosition : (Vector2)transform.localPosition; }
			set { var rt = transform as RectTransform; if (rt != null) rt.anchoredPosition = value; else transform.localPosition = value; }
		}

		public static uTweenAnchoredPosition Begin(GameObject go, Vector2 from, Vector2 to, float duration = 1f, float delay = 0f)
		{
			return Begin<uTweenAnchoredPosition>(go, from, to, duration, delay);
		}
	}
}
