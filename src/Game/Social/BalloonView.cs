/*
 * A speech balloon that shows a name and message next to a target transform and removes itself.
 * Create picks the prefab and the anchor transform by position type, and Setup fills the text,
 * wires the callbacks and starts the entry animation. The balloon ends in one of two ways. If the
 * alpha tween finishes, onDestroy fires and the object is destroyed. If it has been open for three
 * unscaled seconds, the out animation plays and eventReceiver's event destroys it without calling
 * onDestroy.
 */
namespace Peltevex.Game.Social {

	using Common.Animation;
	using TALVORA.uGUI;
	using UnityEngine;
	using UnityEngine.UI;
	using System.IO;
	using Common;

	public class BalloonView : MonoBehaviour {

		public enum BalloonPosType
		{
			LEFT_UP = 0,
			RIGHT_UP,
			LEFT_UNDER,
			RIGHT_UNDER,
		};
		/// <summary>
		/// Number of position types (four), computed once from the enum names.
		/// </summary>
		public static readonly int balloonPosTypeLength = System.Enum.GetNames(typeof(BalloonPosType)).Length;


		public int ID { get; set; }

		public System.Action<int> onClick;
		public System.Action<int> onDestroy;
		[SerializeField] private Animator anim;
		[SerializeField] private EventReceiver eventReceiver;
		[SerializeField] private Button btn;
		[SerializeField] private Text txtName;
		[SerializeField] private Text txtMsg;
		[SerializeField] private uTools.uTweenAlpha twnAlpha;
		[SerializeField] private RectTransform hitRect;
		[SerializeField] private Vector3 offset = Vector3.zero;
		private RectTransform rtrs;
		private Transform target;
		private bool is_open_balloon = false;
		private float balloon_timer = 0;
		/// <summary>
		/// Measured in seconds of unscaled time, so a zero time scale does not hold a balloon open.
		/// </summary>
		private const int balloon_close_time = 3;


		/// <summary>
		/// baloonRoots is indexed by the enum value, so it needs an entry for each position type
		/// passed in.
		/// </summary>
		public static BalloonView Create (int id, string name, string msg, BalloonPosType type, Transform[] baloonRoots, Transform root = null) {
			var path = BalloonView.GetBalloonPrefabName(type);
			var go = Sys.UI.Manager.Create<BalloonView>(path, root);
			go.Setup(id, name, msg, baloonRoots[(int)type]);
			return go;
		}

		public void Setup (int id, string name, string msg, Transform target) {
				
			this.ID = id;

			// Listeners are cleared before adding, so re-running Setup leaves a single finish
			// handler. That handler reports the id and then destroys the balloon.
			if (this.twnAlpha != null) {
				this.twnAlpha.onFinished.RemoveAllListeners();
				twnAlpha.onFinished.AddListener(() => {
					if (this.onDestroy != null) {
						this.onDestroy(ID);
					}
					UnityEngine.Object.Destroy(gameObject);
				});
				twnAlpha.Play(uTools.PlayDirection.Forward);
			}
			// An empty name or message leaves the prefab's existing text untouched.
			if (string.IsNullOrEmpty(name) == false) {
				this.txtName.text = name;
			}
			if (string.IsNullOrEmpty(msg) == false) {
				// 日本語環境の場合、12文字毎に区切る。
				if (IsKanji()) {
					txtMsg.text = GetTextWithKanji(txtMsg, msg);
				} else {
					txtMsg.text = GetTextWithEllipsis(txtMsg, msg);
				}
			}
			this.btn.onClick.AddListener(() => {
				if (this.onClick != null) {
					this.onClick(id);
				}
			});
			this.rtrs = GetComponent<RectTransform>();
			this.target = target;
			// Opening the balloon starts the close timer in Update.
			is_open_balloon = true;
			OnEntry();
		}

		public RectTransform GetHitRect() {
			return this.hitRect;
		}

		/// <summary>
		/// Splits into fixed 12-character lines. For example, 20 characters become 12 + newline +
		/// 8, and 30 characters become 12 + newline + the next 11 + "...".
		/// </summary>
		private static string GetTextWithKanji(Text textComponent, string value) {
			var resultText = "";
			var valueLength = value.Length;
			if (valueLength <= 12) {
				resultText = value;
			} else if (valueLength <= 24) {
				resultText = value.Substring(0, 12);
				resultText += "\n";
				resultText += value.Substring(12);

			} else {
				resultText = value.Substring(0, 12);
				resultText += "\n";
				resultText += value.Substring(12, 11);
				resultText += "...";
			}
			return resultText;
		}

		/// <summary>
		/// Lays the text out with the component's own settings and rect size. If fewer characters
		/// fit than the string holds, it cuts to characterCount - 1 and appends "...". It then
		/// keeps trimming until the whole string fits.
		/// </summary>
		private static string GetTextWithEllipsis(Text textComponent, string value) {
			var textGenerator = new TextGenerator();
			var rectTransform = textComponent.GetComponent<RectTransform>();
			var generationSettings = textComponent.GetGenerationSettings(rectTransform.rect.size);

			var tryValue = value;
			textGenerator.Populate(tryValue, generationSettings);
			if (tryValue.Length > textGenerator.characterCount) {
				tryValue = tryValue.Substring(0, textGenerator.characterCount -1);
				tryValue += "...";
				textGenerator.Populate(tryValue, generationSettings);
				
				// 作った文字列が文字制限に達している場合、一文字ずつ削っていく
				while (tryValue.Length > textGenerator.characterCount && tryValue.Length > 3) {
					// Removes the character just before the trailing "...", so the ellipsis itself
					// is never cut.
					tryValue = tryValue.Remove(tryValue.Length - 3 - 1, 1);
					textGenerator.Populate(tryValue, generationSettings);
				}
			}
			return tryValue;
		}

		/// <summary>
		/// Development builds decide by the current language (Japanese or Traditional Chinese). The
		/// Japanese and Traditional Chinese distribution services always use the fixed split, and
		/// all other services use the measured ellipsis.
		/// </summary>
		private bool IsKanji() {
			switch (Common.Static.CurrentServiceId) {
				case (Static.CoordinationServiceId.Development): {
					switch(Static.Language) {
						case SystemLanguage.Japanese:
						case SystemLanguage.ChineseTraditional:
							return true;
						default:
							return false;
					}
				}
				case Static.CoordinationServiceId.DistributionJa:
				case Static.CoordinationServiceId.DistributionZh_hant:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Does nothing unless the balloon is open. Otherwise it routes eventReceiver's event to
		/// EndCloseBalloon and plays the out animation.
		/// </summary>
		public void CloseBalloon() {
			if (this.is_open_balloon) {
				this.eventReceiver.onEvent = this.EndCloseBalloon;
				this.OnOut();
			}
		}

		/// <summary>
		/// The event value is ignored. This path destroys the object without invoking onDestroy.
		/// </summary>
		private void EndCloseBalloon(int value) {
			this.is_open_balloon = false;
			UnityEngine.Object.Destroy(gameObject);
		}

		public void OnEntry() { 
			if (this.anim != null) {
				this.anim.SetTrigger("entry");
			}
		}

		public void OnOut() { 
			if (this.anim != null) {
				this.anim.SetTrigger("out");
			}
		}

		/// <summary>
		/// Unknown values fall back to the left-up prefab.
		/// </summary>
		public static string GetBalloonPrefabName(BalloonPosType balloonPosType) {
			var path = "";
			switch(balloonPosType) {
				case BalloonPosType.LEFT_UP: {
					path = "Prefabs/Social/balloon_left_up";
					break;
				}
				case BalloonPosType.RIGHT_UP: {
					path = "Prefabs/Social/balloon_right_up";
					break;
				}
				case BalloonPosType.LEFT_UNDER: {
					path = "Prefabs/Social/balloon_left_under";
					break;
				}
				case BalloonPosType.RIGHT_UNDER: {
					path = "Prefabs/Social/balloon_right_under";
					break;
				}
				default: {
					path = "Prefabs/Social/balloon_left_up";
					break;
				}
			}
			return path;
		}

		void Awake () {}
		void Start () {}

		/// <summary>
		/// After three unscaled seconds the balloon is asked to close and the timer restarts.
		/// is_open_balloon stays true until EndCloseBalloon runs.
		/// </summary>
		private void Update () {
			if (is_open_balloon) {
				balloon_timer += Time.unscaledDeltaTime;
				if (balloon_timer >= balloon_close_time) {
					CloseBalloon();
					balloon_timer = 0;
				}
			}
		}

		/// <summary>
		/// Runs after Update so that the balloon follows the target's latest position, with offset
		/// added in world space.
		/// </summary>
		private void LateUpdate() {
			if (null == target) {
				return;
			}

			// ターゲットのピボットの位置から相対位置を取得
			Vector3 wpos = target.position + offset;
			this.rtrs.position = wpos;
		}
	}
}
