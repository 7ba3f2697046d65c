/*
 * Drives a Spine character for UI: track 0 plays the body animation, and track 1 plays mouth
 * overlays named by adding a lip suffix to the current body animation name. Create loads or takes
 * a prefab, instantiates it through the UI manager and calls Setup. Setup copies the parent Canvas
 * sorting order, starts the body animation and plays a voice from either a cue sheet or an HCA
 * file. Each frame, Update turns the LipSync level into a mouth size unless a mouth animation is
 * already running. PlayLipSync instead runs open/close cycles counted from text length. Setup
 * relies on the components cached in Awake.
 */
using UnityEngine;
using Spine.Unity;
using TALVORA.Ab;
using TALVORA.CRI.Sound.Voice;
using Peltevex.Sys.UI;
using System.Text.RegularExpressions;

namespace Peltevex.Game.Chara
{
	/// <summary>
	/// Awake caches LipSync, and Update reads its Value every frame without a null check, so the
	/// component must exist.
	/// </summary>
	[RequireComponent(typeof(LipSync))]
	public class View : MonoBehaviour
	{
		/// <summary>
		/// These suffixes are added to the current animation name to find mouth animations; for
		/// current "idle", LIP_S gives "idle_lip_01".
		/// </summary>
		private const string LIP_NONE = "_lip_00";
		private const string LIP_S = "_lip_01";
		private const string LIP_L = "_lip_02";

		/// <summary>
		/// When set, every mouth path returns early, and body animations loop on track 0 instead of
		/// chaining to a "_loop" variant.
		/// </summary>
		[SerializeField]
		/// <summary>
		/// 口パク無し
		/// </summary>
		private bool isAnimNone;

		/// <summary>
		/// ボイスのインデックス
		/// </summary>
		private int index = -1;

		private SkeletonAnimation sa;
		private MeshRenderer mr;
		private LipSync lipLync;
		/// <summary>
		/// Name of the body animation on track 0; every mouth animation name is built from it.
		/// </summary>
		private string current;
		/// <summary>
		/// Last suffix started by SetLipAnimation; a request for the same suffix is ignored.
		/// </summary>
		private string currentLip;
		/// <summary>
		/// Selects which player API IsPlaying and StopVoice use with index.
		/// </summary>
		private bool isHca;
		/// <summary>
		/// True while a mouth animation from SetLipAnimation runs; Update stops polling the lip
		/// level until it clears.
		/// </summary>
		private bool isLipAnimating;
		/// <summary>
		/// Mouth openings left in a PlayLipSync cycle.
		/// </summary>
		private int lipCounter;

		private ReplaceMaterial eff_mat = null;
		/// <summary>
		/// Keeps ChangeMaterial and RestoreMaterial strictly alternating on the optional
		/// ReplaceMaterial.
		/// </summary>
		private bool is_eff = false;

		#region Public Property Method

		/// <summary>
		/// ボイス再生中か
		/// </summary>
		public bool IsPlaying
		{
			// Asks the player that started the last voice; before any voice, index is -1.
			get
			{
				if (isHca)
				{
					return Sys.Sound.Voice.Player.IsPlayingHCA(index);
				}

				return Sys.Sound.Voice.Player.IsPlaying(index);
			}
		}

		public static string Prefix { get { return "spn_chr_"; } }

		public static string Extension { get { return ".prefab"; } }

		/// <summary>
		/// 生成.
		/// </summary>
		public static View Create(string name, Transform root, string group, string anim = null, string voice = null, string cueSheetName = null, CriFsBinder binder = null)
		{
			// GetPath("001") gives "spn_chr_001.prefab".
			var obj = TALVORA.Ab.Manager.LoadAsset(GetPath(name));
			var view = Sys.UI.Manager.Create<View>(obj, root, group);
			view.Setup(anim, voice, cueSheetName, binder);
			return view;
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public static View Create(UnityEngine.Object obj, Transform root, string group, string anim = null, string voice = null, string cueSheetName = null, CriFsBinder binder = null)
		{
			var view = Sys.UI.Manager.Create<View>(obj, root, group);
			view.Setup(anim, voice, cueSheetName, binder);
			return view;
		}

		/// <summary>
		/// パスを取得する.
		/// </summary>
		public static string GetPath(string name)
		{
			return Prefix + name + Extension;
		}

		/// <summary>
		/// アニメーションを再生する.
		/// </summary>
		public void SetAnimation(string anim)
		{
			this.SetCurrentAnimation(anim);
		}

		public enum LipSize
		{
			None = 0,
			S,
			L,
		}

		public void SetLip(LipSize size)
		{
			if (isAnimNone)
			{
				return;
			}

			// Any size other than None or S maps to LIP_L.
			var lip = size == LipSize.None ? LIP_NONE : size == LipSize.S ? LIP_S : LIP_L;
			this.SetLipAnimation(lip);
		}

		/// <summary>
		/// ボイスを再生する.
		/// </summary>
		public void SetVoice(string voice, string cueSheetName, int idx = -1)
		{
			// Both names are needed; otherwise nothing plays, and the previous index and isHca are
			// kept.
			if (string.IsNullOrEmpty(voice) == false && string.IsNullOrEmpty(cueSheetName) == false)
			{
				// The returned index is kept for IsPlaying and StopVoice and is passed to LipSync,
				// which drives the Update polling.
				index = Sys.Sound.Voice.Player.Play(cueSheetName, voice, idx);
				isHca = false;
				lipLync.Play(index, isHca);
			}
		}

		/// <summary>
		/// ボイスを再生する.
		/// </summary>
		public void SetVoiceHca(string voice, CriFsBinder binder = null, int idx = -1)
		{
			// An empty voice leaves the state unchanged; binder may be null.
			if (string.IsNullOrEmpty(voice) == false)
			{
				index = Sys.Sound.Voice.Player.PlayHCA(voice, binder, idx);
				isHca = true;
				lipLync.Play(index, isHca);
			}
		}

		/// <summary>
		/// ボイスを停止する.
		/// </summary>
		public void StopVoice()
		{
			// With no voice started, index is still -1 and the non-HCA Stop receives it.
			if (isHca)
			{
				Sys.Sound.Voice.Player.StopHCA(index);
			}
			else
			{
				Sys.Sound.Voice.Player.Stop(index);
			}
		}

		/// <summary>
		/// 色をつける.
		/// </summary>
		public void ChangeColor(Color color)
		{
			// A fresh block replaces any earlier per-renderer overrides on mr with just
			// _FadeColor; mr is only set by Setup.
			var property_block = new MaterialPropertyBlock();
			property_block.SetColor("_FadeColor", color);
			mr.SetPropertyBlock(property_block);
		}

		public void StopLipSync()
		{
			// The running mouth animation is not cut; the next close step sees zero and stops
			// chaining.
			lipCounter = 0;
		}

		public void PlayLipSync(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			if (isAnimNone)
			{
				return;
			}

			// Punctuation is dropped before counting.
			string replacedText = Regex.Replace(text, @"[）」】、。（「【…]", string.Empty);			// 記号はカウントしない
			replacedText = Regex.Replace(replacedText, @"(\<color=.*\>|</color>|\<size=.n\>|</size>|<b>|</b>|<i>|</i>)", string.Empty);			// タグも外す
			if (string.IsNullOrEmpty(replacedText))
			{
				return;
			}

			// Two characters make one opening, rounded up: 5 characters give (5+1)/2 = 3, and 4
			// give 2.
			PlayLipSync((replacedText.Length + 1) / 2);																//2文字で1口
		}

		/// <summary>
		/// 切り替えエフェクトのマテリアルをセットする。
		/// </summary>
		public void SetEffect()
		{
			if (eff_mat != null && is_eff == false)
			{
				eff_mat.ChangeMaterial();
				is_eff = true;
			}
		}

		/// <summary>
		/// 切り替えエフェクトのマテリアルを戻す。
		/// </summary>
		public void StopEffect()
		{
			if (eff_mat != null && is_eff == true)
			{
				eff_mat.RestoreMaterial();
				is_eff = false;
			}
		}

		/// <summary>
		/// Update時間の差分.
		/// </summary>
		public void UpdateDeltaTime()
		{
			// 指定DeltaTimeで進める
			if (sa != null)
			{
				// Uses unscaled time, so the skeleton keeps moving while Time.timeScale is 0.
				sa.Update(Time.unscaledDeltaTime);
			}
		}

		#endregion

		#region Private Method

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="anim">アニメーション.</param>
		/// <param name="voice">ボイス.</param>
		/// <param name="cueSheetName">キューシート名.</param>
		private void Setup(string anim, string voice, string cueSheetName, CriFsBinder binder = null)
		{
			// The mesh takes the nearest parent Canvas's sortingOrder so it draws in that canvas's
			// order.
			var c = GetComponentInParent<Canvas>();
			this.mr = this.sa.GetComponent<MeshRenderer>();
			if (c != null && this.mr != null)
			{
				this.mr.sortingOrder = c.sortingOrder;
			}
			this.SetAnimation(anim);

			// A non-empty cue sheet selects the cue-sheet player; otherwise voice is treated as an
			// HCA name. An empty voice plays nothing either way.
			if (string.IsNullOrEmpty(cueSheetName) == false)
			{
				this.SetVoice(voice, cueSheetName);
			}
			else
			{
				// hcaファイル
				this.SetVoiceHca(voice, binder);
			}
		}

		/// <summary>
		/// 現在のアニメを設定する(内部処理)
		/// </summary>
		/// <param name="anim">Animation.</param>
		private void SetCurrentAnimation(string anim)
		{
			if (string.IsNullOrEmpty(anim))
			{
				return;
			}

			// Requesting the playing animation again returns early, so track 1 is not reset.
			if (current == anim)
			{
				return;
			}

			// Unknown names fall back to "idle"; current then holds "idle", so a repeat of the
			// unknown name replays it.
			if (sa.state.Data.SkeletonData.FindAnimation(anim) == null)
			{
				anim = "idle";
			}

			var none = isAnimNone;

			current = anim;
			var entry = sa.state.SetAnimation(0, current, none);

			// Without isAnimNone, the animation plays once and its Complete switches to the same
			// name plus "_loop", e.g. "idle" then "idle_loop". current is read when the handler
			// runs.
			if (none == false)
			{
				// ループにする
				entry.Complete += (_entry) =>
				{
					sa.state.SetAnimation(0, current + "_loop", true);
				};
			}

			// 口パクに戻す
			sa.state.SetEmptyAnimation(1, 0f);

			// Update(0) applies the new pose immediately instead of on the next frame.
			sa.Update(0);

			isLipAnimating = false;
		}


		/// <summary>
		/// 口パクのアニメを設定する(内部処理)
		/// </summary>
		/// <param name="lip">Lip.</param>
		private void SetLipAnimation(string lip)
		{
			if (string.IsNullOrEmpty(lip))
			{
				return;
			}

			// Skips a suffix that was already started, so Update's per-frame calls don't restart
			// the clip.
			if (currentLip == lip)
			{
				return;
			}

			if (string.IsNullOrEmpty(current))
			{
				return;
			}

			// アニメーションにバリエーションがない
			if (sa.state.Data.SkeletonData.FindAnimation(current + lip) == null)
			{
				return;
			}

			isLipAnimating = true;

			currentLip = lip;
			var entry = sa.state.SetAnimation(1, current + lip, false);
			// Mouth clips run at quarter speed.
			entry.timeScale = 0.25f;

			// A closed mouth releases the lock when it completes. An open mouth first chains back
			// to current plus LIP_NONE, and only that completion clears isLipAnimating.
			if (lip == LIP_NONE)
			{
				entry.Complete += (_entry) =>
				{
					isLipAnimating = false;
				};
			}
			else
			{
				entry.Complete += (_entry) =>
				{
					currentLip = LIP_NONE;
					var entry2 = sa.state.SetAnimation(1, current + LIP_NONE, false);
					entry2.Complete += (__entry) =>
					{
						isLipAnimating = false;
					};
				};
			}
		}

		private void PlayLipSync(int num)
		{
			if (isAnimNone)
			{
				return;
			}

			// Returns while the voice-driven LipSync is playing, so text-driven cycles only run
			// without a voice.
			if (lipLync.IsPlaying)
			{
				return;
			}

			if (string.IsNullOrEmpty(current))
			{
				return;
			}

			// アニメーションにバリエーションがない
			if (sa.state.Data.SkeletonData.FindAnimation(current + LIP_NONE) == null)
			{
				return;
			}

			// The two actions start each other from Complete handlers, so both are declared before
			// either is assigned.
			System.Action _open = null;
			System.Action _close = null;

			_open = () =>
			{
				// Integer Range(0, 10) yields 0 to 9, so 0 to 2 pick the large mouth: about 30%
				// large and 70% small.
				var lip = UnityEngine.Random.Range(0, 10) < 3 ? LIP_L : LIP_S;
				var entry = sa.state.SetAnimation(1, current + lip, false);
				entry.timeScale = 0.25f;

				entry.Complete += (_entry) =>
				{
					_close();
				};

				// For example, num 3 runs open (counter 2), close, open (1), close, open (0),
				// close, and then stops.
				--lipCounter;
			};

			_close = () =>
			{
				var entry = sa.state.SetAnimation(1, current + LIP_NONE, false);
				entry.Complete += (_entry) =>
				{
					if (lipCounter > 0)
					{
						_open();
					}
				};
			};

			lipCounter = num;

			_open();
		}

		private void Awake()
		{
			this.sa = GetComponent<SkeletonAnimation>();
			lipLync = GetComponent<LipSync>();
			eff_mat = GetComponent<ReplaceMaterial>();
		}

		private void Start()
		{

		}

		private void Update()
		{
			if (isLipAnimating == false)
			{
				// Thresholds: below 0.15 closed, below 0.7 small, otherwise large; a value of 0.5
				// gives S.
				if (lipLync.Value < 0.15f) SetLip(LipSize.None);
				else if (lipLync.Value < 0.7f) SetLip(LipSize.S);
				else SetLip(LipSize.L);
			}
		}

		private void OnDestroy()
		{
		}
		
		#endregion

	}
}
