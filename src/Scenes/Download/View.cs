/*
 * Drives the download screen UI. Create loads the prefab into the "download" UI group, then Setup
 * forwards abort-button clicks to onAbort and animation events to onAnimated, and plays the entry
 * animation. Progress fills a row of gauge images from a 0–1 value, and ChangeDevil shows one
 * devil's art, race, name and description. While Playing is true, Update scrolls rows of random
 * hex bytes through txtCode each frame. Complete plays the box's completion trigger and stops that
 * scrolling, and Clear empties every gauge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Text = UnityEngine.UI.Text;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Common.Animation;
using Peltevex.Game.Devil;
using Peltevex.Http.Load;

namespace Peltevex.Scenes.Download
{
	/// <summary>
	/// View.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// 中止ボタン押された通知delegate.
		/// </summary>
		public System.Action onAbort = null;
		/// <summary>
		/// アニメーションonAnimated.
		/// </summary>
		public System.Action onAnimated = null;
		/// <summary>
		/// Sets the progress.
		/// </summary>
		/// <value>The progress.</value>
		public float Progress {
			// Maps a 0–1 value onto the gauges. With ten images, 0.35 gives (int)35 / 10 = 3, so
			// images 0–2 are filled and image 3 gets (0.35 - 0.3) * 10 = 0.5. Images after the
			// partial one are left as they were, so lowering the value does not empty them; Clear
			// does that.
			set {
				int checkIdx = (int) (value * 100) / imgGaugeArray.Length;
				// At 1.0 with ten images the index equals the length, so every image is filled and
				// no partial image is set; the clamp keeps larger values from indexing past the
				// end.
				if (checkIdx > imgGaugeArray.Length) {
					checkIdx = imgGaugeArray.Length;
				}
				for (int i = 0; i < checkIdx; ++i) {
					imgGaugeArray [i].fillAmount = 1.0f;
				}
				if (checkIdx < imgGaugeArray.Length) {
					imgGaugeArray [checkIdx].fillAmount = (value - (float)checkIdx / 10) * 10;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="View"/> is playing.
		/// </summary>
		/// <value><c>true</c> if playing; otherwise, <c>false</c>.</value>
		public bool Playing {
			get {
				return this.playing;
			}
			set {
				this.playing = value;
			}
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static View Create() {

			var view = Peltevex.Sys.UI.Manager.Create<View> ("Prefabs/Download/download_ui", null, "download", null, TALVORA.uGUI.Layer.UI);
			view.Setup ();
			return view;
		}
		/// <summary>
		/// ChangeDevil.
		/// </summary>
		/// <param name="devil">The devil.</param>
		public void ChangeDevil (SCDevil devil) {
			ilstView.Setup(devil.img);
			// A devil with no texture gets texDummy instead of a null texture on the raw image.
			if (devil.texture == null) {
				this.rimgDevil.texture = this.texDummy;
			} else {
				this.rimgDevil.texture = devil.texture;
			}
			this.txtRace.text = devil.race;
			this.txtName.text = devil.name;
			this.txtDesc.Text = devil.desc;
			// The race and name backing images take their text's preferred width and keep their
			// height, so each background matches its new string.
			var size = this.imgRace.rectTransform.sizeDelta;
			size.x = this.txtRace.preferredWidth;
			this.imgRace.rectTransform.sizeDelta = size;
			size = this.imgName.rectTransform.sizeDelta;
			size.x = this.txtName.preferredWidth;
			this.imgName.rectTransform.sizeDelta = size;
		}
		/// <summary>
		/// Complete.
		/// </summary>
		public void Complete() {
			this.animBox.SetTrigger("complete");
			// Clearing playing makes Update return at once, which stops the scrolling code text.
			this.playing = false;
		}
		/// <summary>
		/// Clear.
		/// </summary>
		public void Clear() {
			for (int i = 0; i < this.imgGaugeArray.Length; ++i) {
				this.imgGaugeArray [i].fillAmount = 0.0f;
			}
		}
		/// <summary>
		/// DispAnalyze
		/// </summary>
		public void DispAnalyze(bool value) {
			this.goAnalyze.SetActive (value);
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		private void Setup() {
			goAbort.SetActive (true);
			// Both handlers read the delegate fields when they fire, so onAbort and onAnimated can
			// be assigned after Create returns; the event's int argument is ignored.
			btnAbort.onClick.AddListener(() => {
				if (onAbort != null) {
					onAbort();
				}
			});
			evtr.onEvent = delegate(int _value) {
				if (onAnimated != null) {
					onAnimated();
				}
			};
			anim.SetTrigger ("entry");
		}
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// 再生中でなければ何もしない.
			if (this.playing == false) {
				return;
			}

			// Builds one row of twelve random bytes as two-digit uppercase hex, each followed by a
			// space, ending in a newline; Random.Range with int bounds excludes 0x100, so values
			// run 0–255.
			System.Func<string> getCodes = () =>
				{
					string s = string.Empty;
					for(int i=0; i<12; ++i) {
						s += UnityEngine.Random.Range(0x00, 0x100).ToString("X2") + " ";
					}
					s += "\n";
					return s;
				};

			float txtCodeHeight = this.txtCode.rectTransform.rect.height;
			// Appends while one more row, estimated by the last growth in preferred height, still
			// fits the text rect. Otherwise it drops everything up to and including the first
			// newline before appending, so the text scrolls up by a row.
			if( this.currentSize + this.cellSize < txtCodeHeight ) {
				this.txtCode.text += getCodes();
			} else {
				int index = this.txtCode.text.IndexOf( '\n' ) + 1;
				string removedText = this.txtCode.text.Remove(0, index);
				this.txtCode.text = removedText + getCodes();
			}

			// Records how much the edit changed the preferred height, so the next frame can judge
			// whether another row fits.
			prevSize = currentSize;
			currentSize = this.txtCode.preferredHeight;
			cellSize = currentSize - prevSize;
		}

		[SerializeField] private Button btnAbort;
		/// <summary>
		/// gpImgGauge image配列
		/// </summary>
		[SerializeField] private Image[] imgGaugeArray;
		[SerializeField] private RawImage rimgDevil;
		[SerializeField] private Text txtRace;
		[SerializeField] private Text txtName;
		[SerializeField] private Image imgRace;
		[SerializeField] private Image imgName;
		[SerializeField] private Text txtCode;
		[SerializeField] private TextHyphenation txtDesc;
		[SerializeField] private GameObject goAbort;
		// Animator.
		[SerializeField] private Animator anim;
		[SerializeField] private Animator animBox;
		[SerializeField] private IllustView ilstView;
		[SerializeField] private GameObject goAnalyze;
		[SerializeField] private EventReceiver evtr;
		// テクスチャ未設定時のdummy Texture
		[SerializeField] private UnityEngine.Texture texDummy;

		int prevIndex = 0;
		private bool playing = false;	// 再生中
		/// <summary>
		/// Preferred text height after the last edit; together with prevSize and cellSize it drives
		/// the fit test in Update.
		/// </summary>
		private float currentSize = 0.0f;
		private float prevSize = 0.0f;
		private float cellSize = 0.0f;
	}
}
