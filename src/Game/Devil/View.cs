/*
 * Builds and drives the demon detail screen from one or more demon records and a ViewStyle bit
 * set. The static Create methods instantiate the prefab and call Setup once. Setup reads the style
 * flags, shows or hides optional buttons and forwards events from the inner tab, model, touch and
 * help controls to the public Action fields. It then calls ChangeDevil to fill the header and
 * selects the status tab. Later, callers call ChangeDevil, SetupDevil and SetupModel to switch
 * demons or refresh whichever tab is showing.
 */
using UnityEngine;
using System;
using TALVORA.uGUI;
using TALVORA.Common;
using Http = Peltevex.Http;
using Text = TALVORA.Text;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.AR;

namespace Peltevex.Game.Devil
{
	public class View : Peltevex.Utility.MVC.View
	{
		// タブ種別
		public enum Tab
		{
			/// <summary>
			/// The numeric values 0–3 double as the indices of the common Tab control, so their
			/// order must match the SetText calls in Setup and the casts in its onChangeTab
			/// handler.
			/// </summary>
			Status = 0, 	// パラメータタブ
			Skill,		// スキルタブ
			Magatama,	// 魔玉タブ
			Desc		// デビル図鑑解説文タブ
		}

		// View スタイル
		[Flags]
		public enum ViewStyle
		{
			/// <summary>
			/// Single-bit flags that are tested with &amp;. The composites are Normal = 0x03,
			/// Simply = 0x0F and Unoperated = 0x3E3, which is Normal plus every No* bit except
			/// NoSpeak.
			/// </summary>
			Info = 0x01,		// ステータス表示
			Model = 0x02,		// モデル画面表示
			Simple = 0x04,		// 詳細情報非表示
			ExitBtn = 0x08,		// 閉じるボタン表示
			NoSpeak = 0x10,		// 吹き出し非表示
			NoLock = 0x20,		// ロックボタン非表示
			NoEquip = 0x40,		// 魔玉装着ボタン非表示
			NoAdvice = 0x80,	// アドバイスボタン非表示
			NoAR = 0x100,		// ARボタン非表示
			NoHowTo = 0x200,	// HowToボタン非表示
			Normal = (Info | Model),
			Simply = (Info | Model | Simple | ExitBtn),
			Unoperated = (Normal | NoLock | NoEquip | NoAdvice | NoAR | NoHowTo)
		}

		/// <summary>
		/// Each of these public callbacks is raised from a lambda wired in Setup, SetLock or the
		/// inner tab views, and only when it is non-null, so leaving one unassigned just ignores
		/// that event.
		/// </summary>
		public Action onBack;
		public Action onNext;
		public Action<Tab> onChangeTab;
		public Action<Http.DevilSkill.SCSkill, bool> onSkill;
		public Action<Http.Prize.SCPrize> onItem;
		public Action<Http.Magatama.SCMagatama> onMagatama;
		public Action<Http.Devil.SCDevil> onEquip;
		public Action onExit;
		public Action<Http.Devil.SCDevil> onReview;
		public Action<Http.Devil.SCDevil, bool> onLock;
		public Action<Http.Devil.SCDevil> onAdvice;
		public Action<Http.Devil.SCDevil> onAR;
		public Action onOverflow;
		public Action<Http.Devil.SCDevil> onHowTo;

		// アニメーター
		[SerializeField]
		private Animator anim = null;

		// Exitボタン
		[SerializeField]
		private UnityEngine.UI.Button btnExit = null;

		// タッチモデル
		[SerializeField]
		private TouchPanel touchPanel = null;

		// タブ
		private Tab currentTab;
		/// <summary>
		/// Created in Setup with four slots. Selecting a slot sets currentTab and hides all four
		/// tab components.
		/// </summary>
		private Peltevex.Common.UI.Tab tab;

		[SerializeField]
		private Transform trsTabRoot = null;
		[SerializeField]
		private Transform trsArcheRoot = null;
		[SerializeField]
		private Transform trsGradeRoot = null;
		[SerializeField]
		private Transform trsRarityRoot = null;
		[SerializeField]
		private Transform trsSpeakRoot = null;
		[SerializeField]
		private Transform trsNewRoot = null;
		[SerializeField]
		private ButtonShift btnShift = null;
		// ステータスコンポーネント
		[SerializeField]
		private TabStatusView viewStatus = null;
		// スキルコンポーネント
		[SerializeField]
		private TabSkillView viewSkill = null;
		// 魔玉コンポーネント
		[SerializeField]
		private TabMagatamaView viewMagatama = null;
		// 図鑑説明文コンポーネント
		[SerializeField]
		private TabDescView viewDesc = null;
		// グレード
		private GradeView gradeView = null;
		// モデル
		private ModelView viewModel = null;
		// デビル下部説明文
		private SpeakView speakView = null;
		// アークタイプ
		private ArcheView archeView = null;
		// レアリティ
		private RarityView rarityView = null;
		// 図鑑レビュー
		[SerializeField]
		private UnityEngine.UI.Button btnReview = null;
		// デビル名称
		[SerializeField]
		private UnityEngine.UI.Text txtRace = null;
		[SerializeField]
		private UnityEngine.UI.Text txtName = null;
		/// <summary>
		/// Instantiated the first time a demon with is_new is shown. After that it is only toggled
		/// active or inactive.
		/// </summary>
		private GameObject goNew = null;
		// ヘルプ用
		[SerializeField]
		private Transform trsHelpResistRoot = null;
		[SerializeField]
		private Transform trsHelpStatusRoot = null;
		[SerializeField]
		private Transform trsHelpPowerRoot = null;
		[SerializeField]
		private Transform trsHelpAiTypeRoot = null;
		[SerializeField]
		private Transform trsHelpGradeRoot = null;
		[SerializeField]
		private Peltevex.Common.UI.PointerDownUpEvent evtHelpResist = null;
		[SerializeField]
		private Peltevex.Common.UI.PointerDownUpEvent evtHelpStatus = null;
		[SerializeField]
		private Peltevex.Common.UI.PointerDownUpEvent evtHelpPower = null;
		[SerializeField]
		private Peltevex.Common.UI.PointerDownUpEvent evtHelpAiType = null;
		[SerializeField]
		private Peltevex.Common.UI.PointerDownUpEvent evtHelpGrade = null;
		[SerializeField]
		private GameObject goHelpWall = null;
		// ロックトグルボタン
		[SerializeField]
		private UnityEngine.UI.Toggle tglLock = null;
		[SerializeField]
		private UnityEngine.UI.Button btnAdvice = null;
		[SerializeField]
		private UnityEngine.UI.Button btnAR = null;
		[SerializeField]
		private GameObject goLock = null;
		[SerializeField]
		private GameObject goAdvice = null;
		[SerializeField]
		private UnityEngine.UI.Button btnHowTo = null;
		[SerializeField]
		private GameObject goHowTo = null;

		//ロード状態取得.
		public bool IsReady {
			// viewModel is only created when the style contains the Model bit, so reading IsReady
			// otherwise has no model to ask.
			get { return viewModel.Ready; }
		}

		// ロック状態
		public bool IsLock {
			get { return tglLock.isOn; }
			// Assigning a different value changes the Toggle, which raises onValueChanged and
			// reaches the listener installed by SetLock, so onLock fires for the demon passed to
			// the last SetLock call.
			set { tglLock.isOn = value; }
		}

		// デビル
		private Http.Devil.SCDevil curDevil = null;
		// デビルベース情報
		private Http.Devil.SCBD curDbd = null;
		// ViewStyle
		private ViewStyle style;
		// 音声
		private int voIndex = 0;
	
		// インスタンス化
		public static View Create( Http.Devil.SCDevil[] devils, int idx, ViewStyle style = ViewStyle.Normal )
		{
			// Multi-demon entry point, with Normal as the default style. idx selects the demon
			// shown first, and more than one element enables the back/next shift buttons in Setup.
			View view = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/Devil/devil_ui", null, "devil" );
			view.Setup( devils, idx, style );
			return view;
		}

		public static View Create( Http.Devil.SCDevil devil, ViewStyle style = ViewStyle.Simply )
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/Devil/devil_ui", null, "devil" );
			// Wraps the single demon in a one-element array at index 0. Setup then sees Length 1
			// and hides the shift buttons, and Simply adds the exit button and disables two tabs.
			view.Setup( new Http.Devil.SCDevil[] { devil }, 0, style );
			return view;
		}

		// 解説文設定
		public void SetDesc(Peltevex.Game.Devil.Model.Desc desc){
			viewDesc.SetDesc(desc);
		}

		// 解説文解除
		public void ClearDesc(){
			viewDesc.ClearDesc ();
		}

		// デビル情報設定
		public void SetupDevil( Http.Devil.SCDevil[] devils, int idx )
		{

			// Only the component for the currently selected tab is refreshed. The other tabs keep
			// their old data until this is called again while they are selected.
			curDevil = devils[ idx ];
			switch( currentTab ) {
			case Tab.Status: viewStatus.Setup( devils, idx ); break;
			case Tab.Skill: viewSkill.Setup( devils, idx ); break;
			// The last argument is true when the style has NoEquip. For example, Unoperated passes
			// true and Normal passes false.
			case Tab.Magatama: viewMagatama.Setup( devils, idx, ( ( style & ViewStyle.NoEquip ) == ViewStyle.NoEquip ) ); break;
			case Tab.Desc: viewDesc.Setup( devils, idx); break;
			}

		}

		// デビル切り替え
		public void ChangeDevil( Http.Devil.SCDevil devil, Http.Devil.SCBD dbd = null )
		{
			// 最新のデビル情報をキャッシュ
			curDevil = devil;
			// Restarts the voice cycle so that the first tap on a newly shown demon plays Voice
			// index 0.
			voIndex = 0;
			// ベースデータ
			if ( dbd == null ) {
				dbd = Context.FindDevil( curDevil.id );
			}
			// When no base record is found, the method stops here. curDevil and voIndex are
			// already updated, but curDbd and all header widgets still show the previous demon.
			if ( dbd == null ) {
				return;
			}
			curDbd = dbd;
			// グレード
			if ( gradeView == null ) {
				// The grade, rarity and archetype views are created on first use under their root
				// transforms and reused with Setup on later switches.
				gradeView = GradeView.Create( trsGradeRoot, curDbd.grade );
			} else {
				gradeView.Setup( curDbd.grade );
			}
			if ( rarityView == null ) {
				rarityView = RarityView.Create( curDevil.rarity, curDevil.is_awk, trsRarityRoot );
			} else {
				rarityView.Setup( curDevil.rarity, curDevil.is_awk );
			}
			// アークタイプ
			if ( archeView == null ) {
				archeView = ArcheView.Create( curDevil.arc, trsArcheRoot, ArcheView.Size.L );
			} else {
				archeView.Setup( curDevil.arc );
			}
			// デビル族名
			txtRace.text = Context.FindDevilRaceName( curDbd.race );
			// デビル名
			txtName.text = curDbd.name;
			// 発言
			if ( trsSpeakRoot.gameObject.activeSelf ) {
				// Runs only when the speech root is active, which Setup decides from NoSpeak. A
				// null or empty message list shows an empty string rather than skipping the
				// bubble.
				string[] messages = Context.GetSpeakMessages( curDbd.speak_type );
				string speak = null;
				if ( ( messages != null ) && ( messages.Length > 0 ) ) {
					// ランダムで発言を取得
					int rand = RandomWELL.Range( 0, messages.Length );
					speak = messages[ rand ];
				} else {
					speak = string.Empty;
				}
				if ( speakView == null ) {
					speakView = SpeakView.Create( speak, trsSpeakRoot );
				} else {
					speakView.Setup( speak );
				}
				// Plays a voice each time the speech bubble is refreshed, advancing voIndex
				// through the Voice cycle.
				PlayVoice();
			}
			// 図鑑NEW
			if ( trsNewRoot != null ) {
				// The NEW icon logic is skipped entirely when no NEW root is assigned in the
				// prefab.
				if ( devil.is_new ) {
					if ( goNew == null ) {
						goNew = Peltevex.Sys.UI.Manager.Create( "Prefabs/Common/UI/icon_new", trsNewRoot );
					} else {
						goNew.SetActive( true );
					}
				} else {
					if ( goNew != null ) {
						goNew.SetActive( false );
					}
				}
			}
			SetLock( devil );
		}

		//ロック設定.
		public void SetLock(Http.Devil.SCDevil devil){
			if ((style & ViewStyle.NoLock) == 0) {
				goLock.SetActive (true);
				// Old listeners are removed before setting isOn, so restoring the stored lock
				// state for a new demon does not raise onLock for the previous one.
				tglLock.onValueChanged.RemoveAllListeners ();
				tglLock.isOn = devil.is_lck;
				// This closure captures the devil parameter, not curDevil, so each call rebinds
				// the toggle to the demon passed in.
				tglLock.onValueChanged.AddListener ((bool value) => {
					if (onLock != null) {
						onLock (devil, value);
					}
				});
			} else {
				goLock.SetActive (false);
			}
		}

		// デビル情報設定
		public void SetupDevil( Http.Devil.SCDevil devil )
		{
			// Single-demon convenience that routes through the array overload at index 0.
			SetupDevil( new Http.Devil.SCDevil[] { devil }, 0 );
		}

		// モデル設定
		public void SetupModel( Http.Devil.SCDevil devil )
		{
			// The second argument is false only while the description tab is selected, which
			// matches the tab handler hiding the model on that tab.
			viewModel.Setup( devil, ( currentTab != Tab.Desc ) );
		}

		// 魔玉装着ボタンを押せなくする
		public void DisableMagaButton()
		{
			viewMagatama.DisableMgtmButton();
		}

		//==========================================================
		// 以下、Privateメソッド

		// セットアップ
		private void Setup( Http.Devil.SCDevil[] devils, int idx, ViewStyle style )
		{
			this.style = style;

			// 最新のデビル情報をキャッシュ
			curDevil = devils[ idx ];

			// ベースデータ
			curDbd = Context.FindDevil( curDevil.id );
			// If the base record is missing, Setup returns before creating the tab, wiring any
			// button or help event, and before ChangeDevil and the entry animation.
			if ( curDbd == null ) {
				return;
			}

			// モデル
			if ( ( style & ViewStyle.Model ) == ViewStyle.Model ) {
				// Drag input rotates the model, and a tap changes its animation and plays the next
				// voice. The shift buttons are disabled while dragging so a swipe does not also
				// page demons.
				viewModel = ModelView.Create( curDevil );
				viewModel.onOverflow =()=>{
					if(onOverflow != null){
						onOverflow();
					}
				};
				touchPanel.onBeginDrag = () => {
					btnShift.Disable();
				};

				touchPanel.onEndDrag = () => {
					// Invoke resolves the method by its string name after 0.1 s, so renaming
					// EnableButtonShift silently stops the shift buttons from being re-enabled.
					Invoke( "EnableButtonShift", 0.1f );
				};

				touchPanel.onDrag = ( eventData ) => {
					viewModel.TurnDevil( eventData );
				};
				touchPanel.onClick = () => {
					viewModel.ChangeAnim();
					PlayVoice();
				};
			}

			// HowTo
			if ((style & ViewStyle.NoHowTo) == 0) {
				goHowTo.SetActive (true);
				// The HowTo, review, advice and AR lambdas read the curDevil field when clicked,
				// so they report whichever demon ChangeDevil last set, not the one given to Setup.
				btnHowTo.onClick.AddListener (() => {
					if(onHowTo != null){
						onHowTo (curDevil);
					}
				});
			} else {
				goHowTo.SetActive (false);
			}

			// 図鑑レビュー
			btnReview.onClick.AddListener( () => {
				if( onReview != null ) {
					onReview( curDevil );
				}
			} );

			// アドバイス
			if ((style & ViewStyle.NoAdvice) == ViewStyle.NoAdvice) {
				goAdvice.SetActive (false);
			} else {
				goAdvice.SetActive (true);
				btnAdvice.onClick.AddListener (() => {
					if(onAdvice != null){
						onAdvice (curDevil);
					}
				});
			}

			// AR
			ARController.isSupported(
				(isSupported)=>{
					// Inside an asynchronous support callback, the AR button is switched on only
					// when the device supports AR, Static.isDisableAR is false and NoAR is absent.
					// Otherwise it is left as the prefab set it.
					if(isSupported && !Static.isDisableAR && (style & ViewStyle.NoAR) != ViewStyle.NoAR){
						btnAR.gameObject.SetActive(true);
						btnAR.onClick.AddListener (() => {
							if(onAR != null){
								onAR(curDevil);
							}
						});
					}
				}
			);

			// タブ
			tab = Peltevex.Common.UI.Tab.Create( Peltevex.Common.UI.Tab.Num.Four, trsTabRoot );
			tab.SetText( 0, Text.Manager.GetText( "devil_tab_status" ) );
			tab.SetText( 1, Text.Manager.GetText( "devil_tab_skill" ) );
			tab.SetText( 2, Text.Manager.GetText( "devil_tab_magatama" ) );
			tab.SetText( 3, Text.Manager.GetText( "devil_tab_desc" ) );
			// Every tab component is switched off here and none is switched on. The model is
			// hidden only for the description tab, and then the outer onChangeTab is raised with
			// the new value.
			tab.onChangeTab =( _tab )=> {				
				currentTab = (Tab)_tab;
				viewStatus.Off();
				viewSkill.Off();
				viewMagatama.Off();
				viewDesc.Off();
				if(viewModel != null){
					if(_tab == (int)Tab.Desc){
						viewModel.ActiveDevil(false);
					}else{
						viewModel.ActiveDevil(true);
					}
				}
				if( onChangeTab != null ) {
					onChangeTab( currentTab );
				}
			};

			// 左右シフトボタン
			if ( devils.Length > 1 ) {
				// Back/next only forward to the outer callbacks. Paging the index and calling
				// ChangeDevil or SetupDevil is left to the listener.
				btnShift.onBack =()=>{
					if( onBack != null ) {
						onBack();
					}
				};
				btnShift.onNext = ()=>{
					if( onNext != null ) {
						onNext();
					}
				};
			} else {
				btnShift.gameObject.SetActive( false );
			}

			// シンプル
			if ( ( style & ViewStyle.Simple ) == ViewStyle.Simple ) {
				// Simple disables the magatama and description tabs, leaving status and skill.
				tab.Disable( (int)Tab.Magatama );
				tab.Disable( (int)Tab.Desc );
			}

			// Exitボタン
			if ( ( style & ViewStyle.ExitBtn ) == ViewStyle.ExitBtn ) {			
				btnExit.gameObject.SetActive( true );
				btnExit.onClick.AddListener( () => {
					if( onExit != null ) {
						onExit();
					}
				} );
			}

			// 発言非表示
			if ( ( style & ViewStyle.NoSpeak ) == ViewStyle.NoSpeak ) {
				// This active state is what ChangeDevil later checks before building the speech
				// bubble and playing a voice.
				trsSpeakRoot.gameObject.SetActive( false );
			} else {
				trsSpeakRoot.gameObject.SetActive( true );
			}

			// スキルアイテム
			viewSkill.onSkill=( skill, is_awk )=> {
				if( onSkill != null ) {
					onSkill( skill, is_awk );
				}
			};
			// アイテム
			viewSkill.onItem = ( prize )=>{
				if( onItem != null ) {
					onItem( prize );
				}
			};

			// 魔玉
			viewMagatama.onMagatama = ( magatama )=>{
				if( onMagatama != null ) {
					onMagatama( magatama );
				}
			};

			viewMagatama.onEquip = ( _devil )=> {
				if( onEquip != null ) {
					onEquip( _devil );
				}
			};

			// Pressing any help target shows the blocking wall and a HelpView anchored at that
			// target. Releasing calls HelpView.Close, and the wall is hidden only when the view
			// reports onFinished.
			System.Action<HelpView.Type, Transform> _helpOpen = ( _type, _root )=> {
				goHelpWall.SetActive( true );
				HelpView helpView = HelpView.Create( _type, _root );
				helpView.onFinished =()=>{
					goHelpWall.SetActive( false );
				};
			};

			System.Action _helpClose = ()=> {
				HelpView.Close();
			};

			evtHelpResist.onDown.AddListener( ()=> {
				_helpOpen( HelpView.Type.Resist, trsHelpResistRoot );
			} );
			evtHelpResist.onUp.AddListener( ()=> {
				_helpClose();
			} );

			evtHelpStatus.onDown.AddListener( ()=> {
				_helpOpen( HelpView.Type.Status, trsHelpStatusRoot );
			} );
			evtHelpStatus.onUp.AddListener( ()=> {
				_helpClose();
			} );

			evtHelpPower.onDown.AddListener( ()=> {
				_helpOpen( HelpView.Type.Power, trsHelpPowerRoot );
			} );
			evtHelpPower.onUp.AddListener( ()=> {
				_helpClose();
			} );

			evtHelpAiType.onDown.AddListener( ()=> {
				_helpOpen( HelpView.Type.AiType, trsHelpAiTypeRoot );
			} );
			evtHelpAiType.onUp.AddListener( ()=> {
				_helpClose();
			} );

			evtHelpGrade.onDown.AddListener( ()=> {
				_helpOpen( HelpView.Type.Grade, trsHelpGradeRoot );
			} );
			evtHelpGrade.onUp.AddListener( ()=> {
				_helpClose();
			} );

			// デビル内容表示
			ChangeDevil( curDevil, curDbd );

			// The status tab is selected after ChangeDevil has filled the header, so the first tab
			// change starts from populated demon data.
			tab.SetOn( (int)Tab.Status );

			// 登場アニメ設定
			anim.SetTrigger( "entry" );
		}

		// ボタンシフト操作有効化
		private void EnableButtonShift()
		{
			btnShift.Enable();
		}

		// 音声再生
		private void PlayVoice()
		{
			// Builds the sound name from vo_type, a prefix looked up for it and the Voice entry.
			// For example, vo_type 3 and voIndex 0 give "dv03_<prefix>_01_joy".
			int type = curDbd.vo_type;
			string prefix = Context.GetDevilVoice( type );
			string file = string.Format( "dv{0:D2}_{1}_{2}", type, prefix, Voice.Get( voIndex ) );
			Peltevex.Sys.Sound.SE.Player.Play( "se_devil_cmn", file );
			++voIndex;
			// Wraps at Voice.MAX (7), so taps cycle through indices 0–6 and then start again at 0.
			if ( voIndex >= Voice.MAX ) {
				voIndex = 0;
			}
		}
		// デビルボイス種別
	}
	/// <summary>
	/// Index constants for demon voice clips and the matching file-name suffixes. MAX equals the
	/// FILES length, which View.PlayVoice relies on for its wraparound.
	/// </summary>
	public class Voice
	{
		public const int JOY = 0;
		public const int ANGER = 1;
		public const int SAD = 2;
		public const int THINK = 3;
		public const int SKILL = 4;
		public const int DAMAGE = 5;
		public const int DEAD = 6;
		public const int MAX = 7;

		public static readonly string[] FILES = new string[]
		{
			"01_joy",
			"02_anger",
			"03_sad",
			"04_think",
			"05_btl_skil",
			"06_btl_damage",
			"07_btl_dead",
		};

		public static string Get( int type )
		{
			// Out-of-range indices return null instead of throwing. For example, Get(7) and
			// Get(-1) both give null.
			if ( ( type < 0 ) || type >= FILES.Length ) {
				return null;
			}
			return FILES[ type ];
		}
	}
}
