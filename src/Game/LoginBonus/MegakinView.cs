/*
 * Drives the character who presents the login bonus: Create instantiates the prefab and runs
 * Setup, which lowers the background canvas order once, starts loading a Spine character through a
 * LoadProxy and builds a hidden text balloon. Entry and Out fire animator triggers and route
 * animation events to onEntryAnimFinish or onOutAnimFinish. PlayBalloon is a coroutine that starts
 * a voice, shows text, waits for a touch granted through onRequestTouch or for a skip, then stops
 * the voice and hides the balloon. Methods that use the character dereference spine, which is only
 * set once loading completes; IsSpineLoaded reports that.
 */
using UnityEngine;
using System.Collections;
using TALVORA;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Common.Animation;
using Peltevex.Game.Chara;
using Peltevex.Game.Drama;
using TALVORA.Ab;

namespace Peltevex.Game.LoginBonus
{
	/// <summary>
	/// メガキンメインクラス
	/// </summary>
	public class MegakinView : MonoBehaviour
	{
		/// <summary>キャラネーム</summary>
		private const string CHARA_NAME = "taro";

		/// <summary>エントリーアニメ終了コールバック処理</summary>
		public System.Action onEntryAnimFinish;

		/// <summary>アウトアニメ終了コールバック処理</summary>
		public System.Action onOutAnimFinish;

		/// <summary>タッチ要求のコールバック処理</summary>
		public System.Action<System.Action> onRequestTouch;

		/// <summary>アニメーション制御オブジェクト</summary>
		[SerializeField]	private Animator anim = default;

		/// <summary>アニメーションイベント制御オブジェクト</summary>
		[SerializeField] private EventReceiver animEvent = default;

		/// <summary>メガキンルートオブジェクトトランスフォーム</summary>
		[SerializeField] private Transform trsMegakinRoot = default;
		/// <summary>バルーンルートオブジェクトトランスフォーム</summary>
		[SerializeField] private Transform trsBalloonRoot = default;

		/// <summary>CanvasGroup</summary>
		[SerializeField] private CanvasGroup canvasGroup = default;

		/// <summary>背景キャンパス</summary>
		[SerializeField] private Canvas canvasBgRoot = default;

		/// <summary>スパインキャラクター制御オブジェクトのインスタンス</summary>
		private Chara.View	spine = null;

		/// <summary>ドラマのテキスト表示制御オブジェクト</summary>
		private DramaTextBox	dramaTextBox = null;

		/// <summary>初期化済みフラグ</summary>
		private bool	isSetup = false;

		/// <summary>ローダー制御</summary>
		private LoadProxy	proxy = null;

		/// <summary>ボイスリソース名</summary>
		private string CueSheetName
		{
			get
			{
				return "vo_faq";
			}
		}

		/// <summary>現在のキューシート名</summary>
		private string currentCueSheetName = string.Empty;

		/// <summary>
		/// 生成処理
		/// </summary>
		/// <param name="parent">親の変形情報</param>
		public static MegakinView Create(Transform parent)
		{
			// Setup runs before the view is returned, so the character load is already under way
			// when the caller gets it.
			var view = Manager.Create<MegakinView>("Prefabs/LoginBonus/login_bonus_megakin_item", parent, group : "login_bonus");
			view.Setup();
			return view;
		}

		/// <summary>
		/// エントリー
		/// </summary>
		public void Entry()
		{
			// With no Animator nothing is triggered and onEntryAnimFinish is not called from here.
			if(anim != null)
			{
				anim.SetTrigger("entry");
				// Replaces the handler installed by Setup or Out; from now on every event the
				// receiver raises calls onEntryAnimFinish, whatever its int argument.
				animEvent.onEvent = delegate(int d)
				{
					if(this.onEntryAnimFinish != null)
					{
						this.onEntryAnimFinish();
					}
				};
			}
		}

		/// <summary>
		/// アウト
		/// </summary>
		public void Out()
		{
			if(anim != null)
			{
				anim.SetTrigger("out");
				// Same pattern as Entry, but events now go to onOutAnimFinish until another method
				// replaces the handler.
				animEvent.onEvent = delegate(int d)
				{
					if(this.onOutAnimFinish != null)
					{
						this.onOutAnimFinish();
					}
				};
			}
		}

		/// <summary>
		/// ボイスをセットアップする
		/// </summary>
		public void SetupVoice()
		{
			// currentCueSheetName starts empty and CueSheetName is constant, so the cue sheet is
			// added on the first call only and later calls do nothing.
			if(this.currentCueSheetName != this.CueSheetName)
			{
				Sys.Sound.Voice.Player.AddCueSheet(this.CueSheetName);
				this.currentCueSheetName = this.CueSheetName;
			}
		}

		/// <summary>
		/// バルーンを再生する
		/// </summary>
		/// <param name="str">テキスト</param>
		/// <param name="vo">ボイスID</param>
		/// <param name="name">キャラクター名</param>
		public IEnumerator PlayBalloon(string str, string vo, string name, ISkip iSkip = null)
		{
			// ボイス再生
			spine.SetVoice(vo, CueSheetName, -1);
			// The text is not shown until the character reports its voice as playing; this loop
			// only ends once spine.IsPlaying turns true.
			while( ! spine.IsPlaying )
			{
				yield return( null );
			}

			// 文章送り
			dramaTextBox.Clear();
			// The two branches differ only in the speaker arguments: a name is passed with 1, no
			// name with -1 and an empty string.
			if( ! string.IsNullOrEmpty( name ) )
			{
				dramaTextBox.ChangeText( str, false, 1, name, 1 );
			}
			else
			{
				dramaTextBox.ChangeText( str, false, -1, string.Empty, 1 );
			}
			// The balloon object was deactivated by SetupBalloon or a previous call, so it must be
			// activated before Show.
			dramaTextBox.gameObject.SetActive( true );
			dramaTextBox.Show( true );

			// Yielding the IEnumerator runs WaitForTouch as a nested coroutine, so the voice keeps
			// playing until the touch or skip arrives.
			yield return( WaitForTouch(iSkip) );

			// ボイス停止
			spine.StopVoice();
			dramaTextBox.gameObject.SetActive( false );

			yield break;
		}

		/// <summary>
		/// SPINEアニメーション
		/// </summary>
		public void SpineAnim(string anim_name)
		{
			spine.SetAnimation(anim_name);
		}

		/// <summary>
		/// スパインの色を同期させる
		/// </summary>
		/// <param name="force">強制的に不透明度を設定可能にする</param>
		/// <param name="forceAlpha">強制時の不透明度</param>
		public void SyncSpineColor(bool force = false, float forceAlpha = 1.0f)
		{
			if(this.canvasGroup != null)
			{
				// force overrides the group's alpha; otherwise the character copies it, e.g.
				// canvasGroup.alpha 0.5 gives colour (1, 1, 1, 0.5). Without a CanvasGroup the
				// colour is left alone.
				float alpha = force ? forceAlpha : this.canvasGroup.alpha;
				Color color = new Color(1f, 1f, 1f, alpha);
				this.spine.ChangeColor(color);
			}
		}

		/// <summary>
		/// スパインをロードしているか
		/// </summary>
		/// <returns>true：仕様可能 false：使用不可</returns>
		public bool IsSpineLoaded()
		{
			return (this.spine != null);
		}

		/// <summary>
		/// スキップ化
		/// </summary>
		public void SetSkip()
		{
			// At 1000 times normal speed the current animator states finish almost at once, so
			// their completion events arrive quickly; ResetSkip restores speed 1.
			anim.speed = 1000f;
		}

		/// <summary>
		/// スキップ解除
		/// </summary>
		public void ResetSkip()
		{
			anim.speed = 1f;
		}

		#region Private

		/// <summary>
		/// セットアップ
		/// </summary>
		protected void Setup()
		{
			// isSetup guards the sorting change so repeated Setup calls lower the order only once,
			// e.g. 10 becomes 9.
			if(!this.isSetup)
			{
				this.isSetup = true;

				if(this.canvasBgRoot != null)
				{
					this.canvasBgRoot.sortingOrder--;
				}
			}
			if(animEvent != null)
			{
				// Installs a default handler so entry events reach onEntryAnimFinish even before
				// Entry is called.
				animEvent.onEvent = delegate(int d)
				{
					if(this.onEntryAnimFinish != null)
					{
						this.onEntryAnimFinish();
					}
				};
			}

			this.SetupChara();
			this.SetupBalloon();
		}

		/// <summary>
		/// キャラクター周辺の初期化
		/// </summary>
		private void SetupChara()
		{
			// Reuses a LoadProxy already on the root, or adds one.
			this.proxy = trsMegakinRoot.GetComponent<LoadProxy>();
			if(this.proxy == null)
			{
				this.proxy = trsMegakinRoot.gameObject.AddComponent<LoadProxy>();
			}

			// When loading finishes the character is created under the root with "idle", made
			// fully transparent, and proxy is cleared so OnDestroy has nothing to detach.
			this.proxy.onLoaded = delegate(Object obj, LoadProxy _proxy)
			{
				this.spine = Chara.View.Create(obj, this.trsMegakinRoot, "login_bonus", "idle");
				this.SyncSpineColor(force : true, forceAlpha : 0);
				this.proxy = null;
			};
			ProxyManager.Load(Chara.View.GetPath(CHARA_NAME), this.proxy);
		}

		/// <summary>
		/// バルーン周辺の初期化
		/// </summary>
		private void SetupBalloon()
		{
			// The balloon starts empty and hidden; PlayBalloon fills and shows it.
			this.dramaTextBox = DramaTextBox.Create(string.Empty, false, this.trsBalloonRoot, -1, string.Empty, false, 1.0f);
			this.dramaTextBox.gameObject.SetActive(false);
		}

		/// <summary>
		/// タッチ待ち
		/// </summary>
		private IEnumerator WaitForTouch(ISkip iSkip = null)
		{
			bool isDone = false;

			// Without an onRequestTouch handler isDone never becomes true, and only a skip ends
			// the wait.
			if(this.onRequestTouch != null)
			{
				this.onRequestTouch(() => isDone = true);
			}
			while(!isDone)
			{
				// Checks IsSkip every frame; the view that owns touchArea uses the same test.
				if(iSkip != null && iSkip.IsSkip)
				{
					break;
				}
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// 終了時の処理
		/// </summary>
		private void OnDestroy()
		{
			// proxy is non-null only while loading is pending; detaching onLoaded keeps the load
			// callback from running against this destroyed object.
			if(this.proxy != null)
			{
				this.proxy.onLoaded = null;
				this.proxy = null;
			}
		}
		#endregion
	}

}   // namespace
