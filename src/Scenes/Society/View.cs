/*
 * Builds the society hub screen, with mission, rank-up and exchange buttons, a talking character
 * and its speech bubble. Create instantiates the prefab. Setup picks the flag icons from the
 * tutorial or normal response, loads the character through a LoadProxy on the root object, decides
 * the button locks and sets a small state machine to WaitAnim. Update runs that machine each
 * frame: once the main animator reaches its stay state, onAnimEnd fires and the state returns to
 * None. The tutorial helpers set or clear the target tag on the three tutorial_items slots. End
 * clears the proxy's load callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.Ab;
using Peltevex.Common.Scene;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using Peltevex.Http;
using Peltevex.Http.Society;
using Peltevex.Http.Tutorial;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sound;
using Peltevex.Game.Facility;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Game.Chara;

namespace Peltevex.Scenes.Society
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// The states of the mode machine driven from Update; WaitAnim_Proc handles WaitAnim.
		/// </summary>
		private enum State
		{
			None,
			WaitAnim,
		}

		public Action onMission;
		public Action onGetRankup;
		public Action onExchange;
		
		public Action onAnimEnd;
	
		[UnityEngine.SerializeField] Button btnMission;
		[UnityEngine.SerializeField] Button btnRankup;                  // ランクアップ遷移ボタン
		[UnityEngine.SerializeField] Button btnExchange;                // 交換メニュー遷移ボタン
		[UnityEngine.SerializeField] GameObject[] tutorial_items;
		[UnityEngine.SerializeField] GameObject img_is_clear_mission;
		[UnityEngine.SerializeField] GameObject img_is_rankup;
		[UnityEngine.SerializeField] GameObject lock_btn_rankup;		// ランクアップ遷移ボタンロック有効化
		[UnityEngine.SerializeField] GameObject lock_img_rankup;
		[UnityEngine.SerializeField] GameObject lock_btn_exchange;		// 交換メニュー遷移ボタンロック有効化
		[UnityEngine.SerializeField] GameObject lock_img_exchange;

		[UnityEngine.SerializeField] Animator anim;
		[UnityEngine.SerializeField] Peltevex.Common.Animation.EventReceiver ev_anim;
		[UnityEngine.SerializeField] Animator talk_anim;             // 会話吹き出しアニメーター
		[UnityEngine.SerializeField] TextWithRawImage talk_text;     // 会話テキスト
		[UnityEngine.SerializeField] Transform trs_chara;            // キャラ実体化 

		private Mode mode_;

		/// <summary>
		/// Passed to the vibrator along with 0.09 only on the normal entry animation.
		/// </summary>
		private float VibrationTime = 2.793f;
		/// <summary>
		/// Chooses between the back and entry animator triggers in SetAnim.
		/// </summary>
		private bool is_back;
		
		// 実体化キャラ
		private Peltevex.Game.Chara.View chr;
		
		// ミッションクリアしているかのフラグ
		private bool is_clear_mission;
		
		// ロードプロキシ
		LoadProxy proxy;

		// データ設定
		public static View Create( bool is_tutorial, SocietyResponse society_res, TutorialSocietyResponse tutorial_society_res, bool is_back, SCInGameTutorial igt, Action onAnim )
		{
			View root = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/Society/society_ui",
															null, "society", null, TALVORA.uGUI.Layer.UI, false );
			root.Setup( is_tutorial, society_res, tutorial_society_res, is_back, igt, onAnim );
			return (root);
		}
		
		// 会話テキスト
		public void TalkText()
		{
			string txt = string.Empty;
			Serif.HQData HQData;
			// The mission-clear line is used only when the normal response reported a cleared
			// mission; the tutorial path never sets is_clear_mission.
			if( is_clear_mission )
			{
				HQData = Serif.GetSocietyEntryMissionClear(-1);
			}
			else
			{
				HQData = Serif.GetSocietyEntry(-1);
			}
			// The one selected entry supplies both the bubble text and the voice cue.
			txt = HQData.text;
			
			// テキスト設定
			talk_text.SetTextRaw( txt );
			
			// 会話表示演出
			talk_anim.SetTrigger( "entry" );
			
			// 台詞喋らせる
			if( chr != null )
			{
				// The voice plays only once the character has loaded; before that, only the text
				// and bubble show.
				chr.SetVoice(HQData.voice, Serif.CueSheetName, 0);
			}
		}

		// チュートリアルタグ付け
		public void SetTutorialMission()
		{
			// tutorial_items needs at least three entries. Each setter tags one slot as the
			// tutorial target, and the matching End method resets the same slot to Untagged.
			tutorial_items[0].tag = "tutorial_tgt_node_0";
		}
		
		public void SetIgtExchange()
		{
			tutorial_items[1].tag = "tutorial_tgt_node_0";
		}

		public void SetIgtRankup()
		{
			tutorial_items[2].tag = "tutorial_tgt_node_0";
		}
		
		// チュートリアルタグ削除
		public void EndTutorialMission()
		{
			tutorial_items[0].tag = "Untagged";
		}
		
		public void EndIgtExchange()
		{
			tutorial_items[1].tag = "Untagged";
		}

		public void EndIgtRankup()
		{
			tutorial_items[2].tag = "Untagged";
		}
		
		// Igt終了
		public void IgtEnd()
		{
			// Setup skips the character load while an in-game tutorial is active, so this starts
			// it. Because igt was non-null at Setup, the load callback will not run SetAnim again.
			LoadChara();
		}

		// 破棄
		public void End()
		{
			// proxyを捨てておく
			if( proxy != null )
			{
				// ロード終了したら呼ばれるイベントを解除
				proxy.onLoaded = null;
			}
		}

		//----------------------------------------------------
		// 上記メソッド logic
		//----------------------------------------------------
		
		// 初期化
		private void Setup( bool is_tutorial, SocietyResponse society_res, TutorialSocietyResponse tutorial_society_res, bool is_back, SCInGameTutorial igt, Action onAnim )
		{
			// Stored first because SetAnim, reached from several branches below, reads it.
			this.is_back = is_back;
			
			if( is_tutorial == true )
			{
				TutorialMode();
			}
			
			// ミッションボタン挙動
			btnMission.onClick.AddListener(() => {
				if( onMission != null ) { onMission(); }
			});
			
			// set up
			if( tutorial_society_res != null )
			{
				// Tutorial responses skip the proxy and the character entirely, so proxy stays
				// null and LoadChara and End do nothing.
				img_is_clear_mission.SetActive( tutorial_society_res.is_clear_mission );
				img_is_rankup.SetActive( tutorial_society_res.is_rankup );
				SetAnim(onAnim);
			}
			else
			{
				if( society_res != null )
				{
					// ミッションクリアフラグをセットしておく
					is_clear_mission = society_res.is_clear_mission;
			
					img_is_clear_mission.SetActive( society_res.is_clear_mission );
					img_is_rankup.SetActive( society_res.is_rankup );
				}
				
				// LoadProxyを取得
				proxy = trs_chara.root.GetComponent<LoadProxy> ();
				
				// アタッチされていないならアタッチする
				if( proxy == null )
				{
					// An existing LoadProxy on the root object is reused rather than a second one
					// being added.
					proxy = trs_chara.root.gameObject.AddComponent<LoadProxy> ();
				}
				
				// ロードが終了した時に呼ばれる
				proxy.onLoaded = ( UnityEngine.Object obj, LoadProxy _proxy ) => 
				{
					// 有効にする
					chr = Peltevex.Game.Chara.View.Create( obj, trs_chara, "society", "idle" );
					
					// キャラクターの実体化が終わっているのでアニメーションを始める
					if( is_tutorial == false && igt == null ) { this.SetAnim( onAnim ); }
				};
				
				// 通常起動であれば
				if( is_tutorial == false && igt == null )
				{
					// ロード開始
					LoadChara();
				}
				
				// チュートリアルであればロードはしません
				else
				{
					// キャラクターの実体化が終わっているのでアニメーションを始める
					this.SetAnim( onAnim );
				}
			}

			// Rank-up is locked when id 41 is locked or tutorial 315 is listed, but an active igt
			// with id 315 always unlocks it. Exchange follows the same rule with id 40.
			bool is_rankup_lock = Context.IsLock (41) || Context.IsInGameTutorialList (315);
			if( igt != null && igt.id == 315 )
			{
				is_rankup_lock = false;
			}

			bool is_exchange_lock = Context.IsLock (40) || Context.IsInGameTutorialList (315);
			if( igt != null && igt.id == 315 )
			{
				is_exchange_lock = false;
			}
			// ランクアップボタンロックされている ||     // ロック
			// IGT途中ならロック
			if( is_rankup_lock == true )
			{
				// ボタンロック
				lock_btn_rankup.SetActive(true);
				lock_img_rankup.SetActive(true);
				// Locked buttons get no click listener, so onGetRankup cannot fire from them.
				btnRankup.interactable = false;
			}
			else 									// 通常
			{
				// 初期化
				btnRankup.interactable = true;
				btnRankup.onClick.AddListener(() => {
					if (onGetRankup != null) { onGetRankup(); }
				});
			}
			
			// 交換メニューボタンロックされている ||     // ロック
			// IGT途中ならロック
			if( is_exchange_lock == true )
			{
				// ボタンロック
				lock_btn_exchange.SetActive(true);
				lock_img_exchange.SetActive(true);
				btnExchange.interactable = false;
			}
			else 									// 通常
			{
				// 初期化
				btnExchange.interactable = true;
				btnExchange.onClick.AddListener(() => {
					if (onExchange != null) { onExchange(); }
				});
			}
			
			// From here, WaitAnim_Proc polls every frame until the stay state is reached.
			mode_.set( State.WaitAnim );
		}
		
		// チュートリアルモード
		private void TutorialMode()
		{
			// タグで線を引っ張る
			// ミッション以外触れないようにする
			tutorial_items[0].tag = "tutorial_tgt_node_0";
		}
    
		// アニメーション待ち
		private void WaitAnim_Proc()
		{
			// Only layer 0 is checked. onAnimEnd fires once, because the state then goes back to
			// None.
			if( anim.GetCurrentAnimatorStateInfo(0).IsName("society_ui_stay") == true )
			{
				if( onAnimEnd != null ) { onAnimEnd(); }
				mode_.set( State.None );
			}
		}
		
		// アニメーションのセット
		private void SetAnim( Action onAnim )
		{
			// 外部アニメーター
			ev_anim.onEvent = (int value) => 
			{ 
				// Every event from the external receiver calls onAnim, whatever its int value.
				if (onAnim != null) { onAnim(); }
			};
			
			// back
			if( is_back == true )
			{
				anim.SetTrigger( "back" );
				Peltevex.Sys.Sound.SE.Player.Play( SE_SYS_CMN.SCT_MENU_IN02 );
			}
			
			// 通常
			else
			{
				anim.SetTrigger( "entry" );
				Peltevex.Sys.Sound.SE.Player.Play( SE_SYS_CMN.SCT_MENU_IN );
				// Vibration happens only on the normal entry, never on back.
				Peltevex.Sys.Vibrator.Player.Play( VibrationTime, 0.09f  );
			}
		}

		// キャラロード
		private void LoadChara()
		{
			// キャラロード
			if( proxy != null )
			{
				TALVORA.Ab.ProxyManager.Load( Game.Chara.View.GetPath("einherjar"), proxy );
			}
		}

		// 初期化
		private void Awake()
		{
			// The mode is created in Awake, so it exists before Setup sets WaitAnim and before
			// Update runs proc.
			mode_ = Mode.create<State>(this);
			mode_.set( State.None );
		}

		// フレーム更新
        private void Update()
        {
			// シーンモード
			mode_.proc();
        }
	}
}
