/*
 * Moves a full-screen Image toward a target color over time, serving as a scene transition. Run or
 * Play(bool) sets up a straight-line blend from the current color, and Update advances it with
 * unscaled time, so Time.timeScale does not slow the fade. When the fade ends, Update sets the
 * exact target color, fires the done callbacks and resets the shared fade color to black.
 */
namespace Peltevex.Common {
	using UnityEngine;
	using UnityEngine.UI;

	public class Fade : MonoBehaviour, TALVORA.Scene.ITransition {
		private static readonly Color DefaultFadeColor = Color.black;
		private static Color fadeColor = DefaultFadeColor;

		UnityEngine.GameObject TALVORA.Scene.ITransition.gameObject { get { return this.gameObject; } }

		[SerializeField]
		private Image imgFill;

		private float timer;
		private const float TIME = 0.25f;

		/// <summary> タイムスケール無効で進行するか </summary>
		public bool IsStable { get; set; }
		private float fadeTime;

		private Color clrStart = Color.clear;
		private Color clrDest = Color.clear;
		private Color clrDelta = Color.clear;

		private bool isDone = true;
		public bool IsDone {get { return this.isDone; }}

		private bool pause;

		private System.Action onDone;


		public static void SetFadeColor(Color color)
		{
			fadeColor = color;
		}

		public void SetColor(Color clr) {
			this.imgFill.color = clr;
			// An alpha of 0.01 or less disables the Image instead of drawing an overlay that
			// cannot be seen.
			if (this.imgFill.color.a <= 0.01f)
				this.imgFill.enabled = false;
			else
				this.imgFill.enabled = true ;
		}

		public void Run(Color dst, float time) {
			this._Run(dst, time);
		}

		/// <summary>
		/// 現在のFade色を取得する
		/// </summary>
		/// <returns></returns>
		public Color GetColor() {
			return this.imgFill.color;
		}

		public float GetAlpha() {
			return this.imgFill.color.a;
		}

		public void Pause() {
			this.pause = true;
		}

		public void Play() {
			this.pause = false;
		}

		public void AddDoneEvent (System.Action callback)
		{
			this.onDone += callback;
		}

		public void RemoveDoneEvent (System.Action callback)
		{
			this.onDone -= callback;
		}

		public void RemoveAllDoneEvent ()
		{
			this.onDone = null;
		}

		/// <summary>
		/// フェード再生
		/// </summary>
		/// <param name="forward">true：フェードイン、false:フェードアウト</param>
		public void Play(bool forward) {
			Color col = Color.clear;
			if(forward == true)
			{
				col = fadeColor;
			}
			this._Run(col, TIME);
		}

		private void _Run(Color dst, float time) {
			this.pause = false;
			this.clrDest = dst;
			// A zero or negative time applies the color at once and marks the fade done without
			// invoking onDone, which only Update raises.
			if (time <= 0) {
				this.SetColor(dst);
				this.isDone = true;
			} else {
				this.clrStart = this.imgFill.color;
				this.clrDest = dst;
				// This is the change per second. For example, alpha 0 to 1 over 0.25 seconds gives
				// 4 per second, so at timer 0.1 Update sets alpha to 0.4.
				this.clrDelta = (this.clrDest - this.clrStart) / time;
				this.timer = 0f;
				this.fadeTime = time;
				this.isDone = false;
			}
		}

	void Update() {
			if (this.isDone) {
				if (!this.imgFill.gameObject.activeSelf) 
				{
				}
		    return; }
			if (this.pause) return;
			this.timer += Time.unscaledDeltaTime;
			if (this.timer >= this.fadeTime) {
				this.SetColor(this.clrDest);
				this.isDone = true;
				if(this.onDone != null)
				{
					this.onDone();
				}
				// A color set with SetFadeColor therefore lasts only until the next fade that
				// completes in Update.
				fadeColor = DefaultFadeColor;	// デフォルトカラーに戻す
			} else {
				this.SetColor(this.clrStart + this.clrDelta * this.timer);
			}
		}

	}
}
