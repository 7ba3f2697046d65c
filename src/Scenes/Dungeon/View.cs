/*
 * Drives the dungeon scene's on-screen interface. It turns button presses, swipes, the countdown
 * timer and moon taps into the public Action callbacks that a controller assigns, and draws
 * whatever that controller pushes back: the four-slot party panel, action points, news, the
 * mini-map and event dialogs. Input is gated by ui_enable, which StopUI clears and Restart sets
 * again once eventView.canRestartUI allows it, so most flows stop the UI, run a coroutine and then
 * call Restart. Dialogs post a question to eventView and report the answer through the public
 * confirmResult field, which callers poll. Mini-map building calls pass straight through to
 * mapView, and the tutorial methods tag controls so taps can be replayed on them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Devil;
using Peltevex.Game;
using Peltevex.Game.Dungeon;
using Peltevex.Scenes.Dungeon.UI;
using Peltevex.Utility;
using TALVORA.Touch;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// Besides the inspector references, a few public flags carry state between this view and its
	/// controller; disableFlick and isNextMoveUp are only written in this class, never read here.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View {
		// パーティのデビルユニーク番号
		private long[] partyDevilUniq = new long[]{};

		/// <summary>
		/// Signature of onMoonEffectDisp: given the moon age whose effect fired, it returns a
		/// coroutine that MoonEffectDisp yields on before showing the effect text.
		/// </summary>
		public delegate System.Collections.IEnumerator EnumeratorProc(Peltevex.Http.Dungeon.SCMoonAge age  );

		/// <summary>
		/// Each callback is assigned from outside and invoked by the matching button, swipe or
		/// timer handler; onClickPartyChange, onClickPartyHeal, onRestart, onDungeonClosed,
		/// onDungeonLimitTime and onMoonEffectDisp are called without a null check, so they need to
		/// be set before their trigger can occur.
		/// </summary>
		public System.Action onClickUp;
		public System.Action onClickDown;
		public System.Action onClickLeft;
		public System.Action onClickRight;
		public System.Action onSwipeUp;
		public System.Action onSwipeDown;
		public System.Action onSwipeLeft;
		public System.Action onSwipeRight;
		public System.Action onClickMoveMode;
		public System.Action onClickAutoMove;
		public System.Action onClickRanking;
		public System.Action onRestart;
		public System.Action onClickFloor;
		public System.Action onClickRepair;
		public System.Action onClickPartyChange;
		public System.Action onClickPartyHeal;
		public System.Action<long,Peltevex.Http.Devil.SCDevil[]>	onLongPressDevil;
		public System.Action<long,Peltevex.Http.Devil.SCDevil[]>	onClickDevil;
		public System.Action		onDungeonClosed;
		public System.Action<long>	onDungeonLimitTime;
		public System.Action<ButtonCommon> onClickTutorialActionPoint;
		public System.Action<Peltevex.Http.Dungeon.SCMoon> onClickMoon;
		public System.Action onSetting;

		public System.Action onBackKey;

		public EnumeratorProc 		onMoonEffectDisp;
		public System.Action onClickMenu;

		[SerializeField] private UnityEngine.UI.Button	btnUp;
		[SerializeField] private UnityEngine.UI.Button	btnDown;
		[SerializeField] private UnityEngine.UI.Button	btnLeft;
		[SerializeField] private UnityEngine.UI.Button	btnRight;

		/// <summary>
		/// Faded out and made non-clickable while the whole current party is dead, see
		/// OnCurrentPartyDead.
		/// </summary>
		[SerializeField] private CanvasGroup[]			moveObjs;

		[SerializeField] private UnityEngine.UI.Button	btnAutoMove;
		[SerializeField] private UnityEngine.Animator		animAutoMove;
		[SerializeField] private Wall 				wallAutoMove;
		[SerializeField] private UnityEngine.Animator 		animAutoMoveDisp;

		/// <summary>
		/// SetMoveMode shows imgSideMove only in turn mode and imgSideRot only in slide mode.
		/// </summary>
		[SerializeField] private GameObject[] 			imgSideMove;
		[SerializeField] private GameObject[] 			imgSideRot;

		/// <summary>
		/// Faded and blocked together by HideUI and restored together by ShowUI.
		/// </summary>
		[SerializeField] private CanvasGroup[]	canvasUI;

		[SerializeField] private UnityEngine.UI.Button btnMoveMode;
		[SerializeField] private GameObject[]	objMoveMode;
		/// <summary>
		/// isNextMoveUp is set when TUT_04 ends; disableFlick is true while the menu is open;
		/// isRaidBossSelecting is set by ConfirmRaidBattle, and while it is true PartyViewProc
		/// leaves ui_enable and the movement controls untouched. This class never clears
		/// isRaidBossSelecting.
		/// </summary>
		public  bool isNextMoveUp;
		public bool disableFlick;
		public bool isRaidBossSelecting;

		[SerializeField] private UnityEngine.UI.Button	btnFloor;

		[SerializeField] private MapView	mapView;

		[SerializeField] private NewsView	hlNewsView;
		[SerializeField] private NewsView	gkNewsView;

		[SerializeField] private RestTimeView restTimeView;

		[SerializeField] private UnityEngine.Transform	moonRoot;
		[SerializeField] private CanvasGroup	moonCanvas;

		[SerializeField] private UnityEngine.UI.Text txtStage;
		[SerializeField] private UnityEngine.UI.Text txtFloor;

		[SerializeField] private UnityEngine.UI.Text[] txtActionPoint;
		[SerializeField] private UnityEngine.UI.Text[] txtActionPointMax;
		[SerializeField] private UnityEngine.Animator animActionPoint;
		[SerializeField] private UnityEngine.Transform tutorialActionPoint;

		[SerializeField] private UnityEngine.UI.Text txtNews;

		[SerializeField] private UnityEngine.Animator partySetAnim;
		[SerializeField] private CanvasGroup partySetCanvas;
		[SerializeField] private UnityEngine.UI.RawImage 	summonImg;
		[SerializeField] private UnityEngine.UI.Button 	btnPartyChange;
		[SerializeField] private UnityEngine.UI.Button 	btnPartyHeal;
		[SerializeField] private UnityEngine.Transform 	trnPartyHeal;
		/// <summary>
		/// These per-slot arrays are indexed by party slot 0 to 3, so PartyViewProc needs at least
		/// four entries in each.
		/// </summary>
		[SerializeField] private UnityEngine.Transform[]	partyDevilRoot;
		[SerializeField] private UnityEngine.UI.RawImage[]	partyImg;
		[SerializeField] private UnityEngine.Animator[]		partyAnim;
		[SerializeField] private UnityEngine.UI.Text[]	partyLv;
		[SerializeField] private UnityEngine.UI.Image[]	partyHp;
		[SerializeField] private UnityEngine.UI.Image[]	partyHpBase;

		[SerializeField] private UnityEngine.Transform[]	partyBase;

		[SerializeField] private LongPressEvent[]		partyLongPress;

		[SerializeField] private UnityEngine.UI.Image		effImg;
	
		[SerializeField] public EventView	eventView;

		[SerializeField] private UnityEngine.Transform boxResultRoot;

		/// <summary>
		/// greyMaterial marks a button as unavailable and normMaterial restores it; HideUI, ShowUI,
		/// EnablePartyButton and TutorialSetup swap them.
		/// </summary>
		[SerializeField] private UnityEngine.Material greyMaterial;
		[SerializeField] private UnityEngine.Material normMaterial;

		/// <summary>
		/// Only tagged during tutorials so the tutorial can locate them.
		/// </summary>
		[SerializeField] private UnityEngine.GameObject tut_move_wipe;
		[SerializeField] private UnityEngine.GameObject tut_door_node;
		[SerializeField] private UnityEngine.GameObject tut_door_wipe;

		[SerializeField] private UnityEngine.UI.Button	btnSetting;

		public enum Confirm {
			NotYet,
			Ok,
			Cancel
		}
		/// <summary>
		/// Answer to the latest question: reset to NotYet whenever a question is posted and set by
		/// ConfirmResult, so callers poll it until it changes.
		/// </summary>
		public Confirm confirmResult;

		public enum EffectType {
			EffectNone,
			EffectHeal,
			EffectRebirth,
		}

		// メニュー制御用
		[SerializeField] private Animator menuAnim;
		[SerializeField] private Button menuBtn;
		[SerializeField] private Text menuStageTxt;
		[SerializeField] private Wall menuWall;
		[SerializeField] private Transform menuTrn;

		// ランキングボタン
		[SerializeField] private UnityEngine.UI.Button 	btnRanking;

		//  スパスキルUI
		[SerializeField] private float					skillHeight = 50;
		/// <summary>
		/// Tuning for PassiveSkillEntryProc: after each entry it waits skillEntryWait seconds, then
		/// raises the rows already shown by skillHeight over skillMoveSec seconds.
		/// </summary>
		[SerializeField] private float					skillMoveSec = 0.2f;
		[SerializeField] private float					skillEntryWait = 0.7f;

		/// <summary>
		/// Built by Setup in reverse order of the given skills; zero length when no skills are
		/// given.
		/// </summary>
		private PassiveSkillView[] 	passiveSkills;
		[SerializeField] private Transform				passiveSkillRoot;

		// 召喚師スキル演出
		[SerializeField] private Transform summonerSkillRoot;

		/// <summary>
		/// At most one info popup exists at a time; CreateInfo and DestroyInfo keep this reference
		/// in step with the object.
		/// </summary>
		private Peltevex.Common.UI.InfoView infoView = null;

		public void CreateInfo()
		{
			if (infoView == null) {
				// インフォメーションテキスト
				infoView = Peltevex.Common.UI.InfoView.Create( TALVORA.Text.Manager.GetText("dungeon_menu_info_open") ,"dungeon");
			}
		}
		public void DestroyInfo()
		{
			if (infoView != null) {
				Destroy(infoView.gameObject);
				infoView = null;
			}
		}

		/// <summary>
		/// Passed as the first argument to the vibrator for the success, miss and jackpot outcomes
		/// in SocialBoxResult.
		/// </summary>
		private const float VIBRATOR_TIME_MAG_OPEN_SUC = 4.4f;
		private const float VIBRATOR_TIME_MAG_OPEN_MISS = 5.0f;
		private const float VIBRATOR_TIME_MAG_OPEN_JACKPOT = 5.5f;

		/// <summary>
		/// Instantiates the dungeon UI prefab through the UI manager and runs Setup before
		/// returning. Setup's listeners read the callback fields when they fire, so callbacks
		/// assigned after Create still take effect.
		/// </summary>
		public static View Create( InitParam param ) {
			View view = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/Dungeon/dungeon_ui", null, "dungeon", null, TALVORA.uGUI.Layer.UI, false );
			view.Setup( param );
			return view;
		}

		public void SetGridSize( float len ) {
			mapView.grid_size = len;
		}

		// 月
		[SerializeField] private EventView 	moonEventView;

		/// <summary>
		/// Setup reads isDebug, isTutorial, txt_floor, moon, limitTime and skills; the remaining
		/// fields are not read by Setup.
		/// </summary>
		public class InitParam {
			public bool							isDebug;
			public bool 						isTutorial;
			public string						txt_stage;
			public string						txt_floor;
			public Peltevex.Http.Dungeon.SCMoon			moon;
			public long							limitTime;
			public int							player_num;

			public Model.PassiveSkillType[]		skills;
			public int[] 						summoner_skills = null;
		}

	
		private void OnMoonClick( Peltevex.Http.Dungeon.SCMoon moon ) {
			if( onClickMoon != null )
				onClickMoon( moon );
		}

		/// <summary>
		/// Keeps only the latest effect and restarts WaitMoonEffect by name, so a second effect
		/// arriving before the first is shown replaces it instead of queueing. StopCoroutine by
		/// string matches because the coroutine is started with the same string.
		/// </summary>
		private void OnMoonEffect( Peltevex.Http.Dungeon.SCMoonAge age, Peltevex.Http.Dungeon.SCMoonEffect eff ) {
			moonEffect = new MoonEffect();
			moonEffect.age = age;
			moonEffect.eff = eff;
			StopCoroutine("WaitMoonEffect");
			StartCoroutine("WaitMoonEffect");
		}

		/// <summary>
		/// Defers the effect until input is enabled, then drops it if the moon has moved to another
		/// age meanwhile; an effect for age 3 is skipped once the moon view shows age 4.
		/// </summary>
		public System.Collections.IEnumerator WaitMoonEffect() {
			while(!ui_enable) {
				yield return null;
			}
			if( moonView.CurrentMoonAge.num != moonEffect.age.num )
				yield break;

			yield return MoonEffectDisp();
		}

		/// <summary>
		/// Returns at once when nothing is pending. The caller-supplied animation runs first, then
		/// eff_desc is formatted with eff_param for the text, and the pending effect is cleared
		/// only after both have finished.
		/// </summary>
		public System.Collections.IEnumerator MoonEffectDisp()
		{
			if( moonEffect == null )
				yield break;

			yield return onMoonEffectDisp( moonEffect.age );
		
			string title =  Peltevex.Common.Context.GetMoonName( moonEffect.age.num );
			string msg = string.Format( moonEffect.eff.eff_desc, moonEffect.eff.eff_param );
			yield return eventView.MoonTextDisp( title, msg);

			moonEffect = null;
		}

		class MoonEffect {
			public Peltevex.Http.Dungeon.SCMoonAge age;
			public Peltevex.Http.Dungeon.SCMoonEffect eff;
		}

		private MoonView moonView;
		private MoonEffect moonEffect;

		public bool isDungeonAlreadyClosed = false;
		/// <summary>
		/// Wires every control once; each call adds the listeners again, so calling it twice
		/// doubles them. It also hides the heal backdrop, builds the passive skill rows and plays
		/// the entry animations.
		/// </summary>
		public void Setup( InitParam init ) {
			txtStage.text = "";
			txtFloor.text = init.txt_floor;

			// In debug mode neither the moon view nor the timer is built, leaving moonView null,
			// which is why Restart and StopUI check it.
			if( !init.isDebug ) {
				// 月の読み込み
				long[] READY_TIMES = { 600000, 180000, 60000 };
				moonView = MoonView.Create( init.moon, moonRoot );
				moonView.onClick = OnMoonClick;
				moonView.onEffect = OnMoonEffect;

				// 制限時間の表示
				if( init.isTutorial == false && init.limitTime < TALVORA.Common.Time.Manager.clientTime ) {
					// サーバー時間が既に制限時間を経過している場合ここに来る。
					// ダンジョン終了チェックをすり抜けた？
					isDungeonAlreadyClosed = true;
					// A limit already in the past outside the tutorial hides the countdown without
					// hooking its callbacks, so neither onDungeonClosed nor onDungeonLimitTime
					// fires from the timer; isDungeonAlreadyClosed lets the caller react instead.
					restTimeView.gameObject.SetActive(false);
				} else {
					const long TIME_MAX = 359999999;
					// The timer receives the limit, the READY_TIMES list and the TIME_MAX cap,
					// shown as hours, minutes and seconds; its timeout and limit notices reach the
					// controller through OnDungeonClosed and OnDungeonLimitTime.
					restTimeView.Setup( init.limitTime, READY_TIMES, true,TIME_MAX,Peltevex.Common.Static.TimeFormat.HHMMSS );
					restTimeView.onTimeout = OnDungeonClosed;
					restTimeView.onLimitTime = OnDungeonLimitTime;

					// チュートリアルだと非表示
					if( init.isTutorial )
					  restTimeView.gameObject.SetActive(false);
				}
			}

			btnUp.onClick.AddListener( () => {
				if( onClickUp != null )
					onClickUp();
			});

			btnDown.onClick.AddListener( () => {
				if( onClickDown != null )
					onClickDown();
			});

			btnLeft.onClick.AddListener( () => {
				if( onClickLeft != null )
					onClickLeft();
			});

			btnRight.onClick.AddListener( () => {
				if( onClickRight != null )
					onClickRight();
			});

			btnAutoMove.onClick.AddListener( () => {
				if( onClickAutoMove != null )
					onClickAutoMove();
			});

			btnFloor.onClick.AddListener( () => {
				if( onClickFloor != null )
					onClickFloor();
			});

			// ランキングボタン
			btnRanking.onClick.AddListener( () => {
				if( onClickRanking != null ) 
					onClickRanking();
			});

			btnSetting.onClick.AddListener( () => {
				if( onSetting != null ) 
					onSetting();
			});

			btnMoveMode.onClick.AddListener( () => {
				if( onClickMoveMode != null )
					onClickMoveMode();
			});

			// The overlay wall forwards to the same callback as the auto-move button, so a tap
			// anywhere on it acts like that button.
			wallAutoMove.onClick = () => {
				if( onClickAutoMove != null )
					onClickAutoMove();
			};

			menuBtn.onClick.AddListener( () => {
				if( onClickMenu != null ) {
					onClickMenu();
				}
			});
			// The wall gets the value onClickMenu holds at Setup time, while menuBtn's lambda
			// reads the field on each click; assigning onClickMenu after Setup reaches the button
			// but not the wall.
			menuWall.onClick = onClickMenu;


			menuStageTxt.text = "";


			btnPartyChange.onClick.AddListener( () => {
				onClickPartyChange();
			});

			btnPartyHeal.onClick.AddListener( () => {
				onClickPartyHeal();
			});

			// The heal backdrop stays hidden until HealBGDisp.
			imgBG.gameObject.SetActive(false);
			imgChar.gameObject.SetActive(false);
			objParticle.gameObject.SetActive(false);

			// スパスキル
			passiveSkills = new PassiveSkillView[init.skills != null ? init.skills.Length : 0];
			// Each skill gets its own empty RectTransform parent named by its index and anchored
			// at zero, so PassiveSkillEntryProc can move that parent while the skill view animates
			// inside it.
			if( init.skills != null ) {
				int cnt = 0;
				foreach( Model.PassiveSkillType sk in init.skills ) {
					GameObject skillRoot = new GameObject( cnt.ToString() );
					ObjectUtil.setParentIdentify( skillRoot.transform, passiveSkillRoot );
					RectTransform skcom = skillRoot.AddComponent<RectTransform>();
					skcom.anchoredPosition = Vector2.zero;

					passiveSkills[cnt++] = PassiveSkillView.Create( sk, skillRoot.transform );
				}
				// Reversing puts the last given skill at index 0 so the entry animation starts
				// from it; skills A, B, C become C, B, A.
				System.Array.Reverse( passiveSkills );
			}

			// In the tutorial the auto-move button starts in its disabled state.
			animAutoMove.SetTrigger( init.isTutorial ? "disabled" :"entry");
			menuAnim.SetTrigger("entry");
			partySetAnim.SetTrigger("entry");

			// The touch area stays hidden until WaitForTouch needs it.
			touchArea.gameObject.SetActive(false);
		}

		// 召喚師スキル演出
		public void PlaySummonerSkillEffect( int[] summoner_skills , System.Action<int> skill_callback , Stage stage ) {
			// A toast list is created whenever a skill list is given, even if nothing ends up
			// added. Only type 52 acts, and only while the stage still needs the boss room
			// surroundings opened; the map effect then reports through skill_callback. Unknown IDs
			// and other types are skipped.
			if( summoner_skills != null ) {
				var ui = Peltevex.Common.UI.Toast<SummonerSkillCast,SummonerSkillCastItem,Peltevex.Http.SummonerSkill.SCBD>.create(
					summonerSkillRoot,
					"dungeon",
					"dungeon_summoner_skill_cast",
					"Prefabs/Dungeon/");
				// Placed first so it draws behind the other children of summonerSkillRoot.
				ui.transform.SetAsFirstSibling();
				ui.initialize(0.25f, 51f);
				foreach( int sk_id in summoner_skills ) {
					Peltevex.Http.SummonerSkill.SCBD sk = Peltevex.Common.Context.FindSummonerSkill( sk_id );
					if( sk != null ) {
						switch(sk.type) {
						// 召喚師スキル(マップ解放)
						case 52:
							if( stage.NeedOpenAroundBossRoom() ) {
								mapView.PlaySkillOpenEffect(skill_callback);
								ui.addItem(sk);
							}
							break;
						default:
							break;
						}
					} else {
						// 不正な召喚師スキルID
					}
				}
			}
		}

		/// <summary>
		/// Toggles by the animator's current state: it opens only from the resting state and closes
		/// only from the fully open state, so taps during a transition do nothing.
		/// </summary>
		public void OnClickMenu(int count, int max)
		{
			if (menuAnim.GetCurrentAnimatorStateInfo(0).IsName("dungeon_setting_menu_stay")) {
				disableFlick = true;
				// Moves the menu to the end of its siblings so it draws above them.
				menuTrn.SetAsLastSibling();
				menuAnim.SetTrigger("open");

				// インフォメーションテキスト
				TALVORA.uGUI.TextManager.SetTextRaw( treasureInfoTitle,  TALVORA.Text.Manager.GetText("game_icon_num", "icon_dungeon_treasure" , TALVORA.Text.Manager.GetText("dungeon_socbox") )  );
				treasureInfoDesc.text = TALVORA.Text.Manager.GetText("dungeon_socbox_possible_num");

				// count is used slots counted from zero, so count 1 with max 3 shows 2/3.
				treasureInfoCount.text = (max - count) + "/" + max; // 0起点なので

				CreateInfo();
			}
			else if (menuAnim.GetCurrentAnimatorStateInfo(0).IsName("dungeon_setting_menu_open_stay")) {
				disableFlick = false;
				menuAnim.SetTrigger("close");
				DestroyInfo();
            }
        }

		public void SetHLNewsQueue( System.Collections.Generic.List<SCNews> queue ) {
			hlNewsView.SetNewsQueue( queue );
		}
		public void SetGKNewsQueue( System.Collections.Generic.List<SCNews> queue ) {
			gkNewsView.SetNewsQueue( queue );
		}
		/// <summary>
		/// Looks up the slot recorded by the last PartyViewProc run; returns null before the first
		/// refresh or when the devil is not in the party. Empty slots are recorded as 0, so passing
		/// 0 returns the first empty slot's root.
		/// </summary>
		public Transform	GetPartyDevilRoot( long uniq ) {
			for( int i = 0 ; i < partyDevilUniq.Length ; i++ ) {
				if( partyDevilUniq[i] == uniq ) {
					return partyDevilRoot[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the coroutine handle so callers can yield until the panel is rebuilt; eff, when
		/// given, is indexed by party slot.
		/// </summary>
		public Coroutine
		 RefreshParty( 
			Peltevex.Http.Dungeon.SCParty party , 
			SCDevil[] devils ,
			int 		move_mode,
			EffectType[]		eff = null )
		{
			return StartCoroutine( PartyViewProc( party, devils , move_mode, eff ) );
		}
		// パーティがおなくなり？
		public bool IsPartyAllDead( SCParty party , SCDevil[] devils ) {

			// Checks four slots; empty slots and slots past the end of party.devils count as no
			// one alive, so a party with no devils is reported dead. Two devils at hp 0 plus empty
			// slots give true; any equipped devil above 0 gives false. Every equipped uniq must be
			// found in devils.
			bool isDead = true;
			for( int i = 0 ; i < 4 ; i++ ) {

				long uniq = 0;
				if( i < party.devils.Length ) {
					// パーティ装着
					uniq = party.devils[i];
				}

				if( uniq != 0 ) {
					// 装備中
					SCDevil devil = System.Array.Find( devils, T => T.uniq == uniq );

					// HPを表示する
					if( devil.hp > 0 ) {
						isDead = false;
					}
				}
			}
			return isDead;
		}

		// 回復アニメーション(笑)
		IEnumerator PartyHealEffect( float wait_time ,  Transform root , EffectType eff_type ) {

			yield return new WaitForSeconds( wait_time );

			string prefabName = null;

			// EffectNone, or any value without a case, ends without spawning anything.
			switch(eff_type) {
				case EffectType.EffectHeal:
					prefabName = "eff_ui_dungeon_heal.prefab";
					break;
				case EffectType.EffectRebirth:
					prefabName = "eff_ui_dungeon_rebirth.prefab";
					break;
				default:
					yield break;
			}
			 
			// A missing asset ends the effect quietly.
			GameObject  prefab = TALVORA.Ab.Manager.LoadAsset( prefabName ) as GameObject;
			if( prefab == null )
				yield break;

			// Spawned under the slot root at its local origin and removed after a fixed four
			// seconds, whatever the effect's own length.
			var gob = Object.Instantiate( prefab ) ;
			gob.transform.SetParent( root );

			gob.transform.localPosition = Vector3.zero;
			gob.transform.localRotation = Quaternion.identity;


			yield return new WaitForSeconds( 4 );

			Destroy( gob);
		}

		void DevilButton( int i , long uniq , SCDevil[] devils ) {
			// Clearing both listener lists first keeps repeated party refreshes from stacking
			// handlers. Only equipped slots get a long-press handler; it does nothing while
			// ui_enable is false, and when it fires it stops the UI before forwarding, leaving the
			// UI stopped for whoever handles the press.
			partyLongPress[i].onClick.RemoveAllListeners();
			partyLongPress[i].onLongPress.RemoveAllListeners();

			if( uniq != 0 ) {
				partyLongPress[i].isLongPressView = true;
				partyLongPress[i].onLongPress.AddListener( () => {
					if( ui_enable ) {
						StopUI();
						if( this.onLongPressDevil != null ) {
							this.onLongPressDevil(uniq, devils);
						}
					}
				});
			} else {
				partyLongPress[i].isLongPressView = false;
			}
		}
		IEnumerator 
		 PartyViewProc( 
			Peltevex.Http.Dungeon.SCParty party , 
			SCDevil[] devils ,
			int 		move_mode,
			EffectType[]		effs)
		{
			// Outside raid boss selection the UI is stopped for the rebuild and brought back at
			// the end; during selection ui_enable and the movement controls are left as they are.
			if (!this.isRaidBossSelecting)
			{
				StopUI();
			}

			// Stale triggers are cleared so an earlier entry or out cannot replay. The loop then
			// waits for the panel's idle state, pushing it out whenever it is in the stay state,
			// before the slots are rewritten.
			partySetAnim.ResetTrigger("entry");
			partySetAnim.ResetTrigger("out");
			bool party_all_dead = IsPartyAllDead( party , devils );
			while( !partySetAnim.GetCurrentAnimatorStateInfo(0).IsName("party_anim_wait")) {
				if( partySetAnim.GetCurrentAnimatorStateInfo(0).IsName("party_anim_stay") ) {
					partySetAnim.SetTrigger("out");
				}
				yield return null;
			}
			// Restores visibility in case HideParty set the alpha to 0.
			partySetCanvas.alpha = 1;
			if (!this.isRaidBossSelecting) {
				OnCurrentPartyDead( party_all_dead , move_mode );
			}

			// 召喚師
			{
				var summoner = Peltevex.Common.Context.FindSummoner( party.summoner );
				Peltevex.Common.UI.ImageLoader.Request( summonImg,  Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerBustup, summoner.img) );
			}
			if( party_all_dead ) {
				summonImg.color = Color.grey;
			} else {
				summonImg.color = Color.white;
			}


			// アニメーションリセット
			for( int i = 0 ; i < 4 ; i++ ) {
				// Turning each slot animator off and on resets it to its default state before the
				// on or off trigger.
				partyAnim[i].gameObject.SetActive(false);
				partyAnim[i].gameObject.SetActive(true);
			}

			// Rebuilt on every refresh with four entries, 0 for empty slots, for
			// GetPartyDevilRoot.
			partyDevilUniq = new long[4];

			// Heal effects are staggered 0.15 seconds per equipped slot: equipped slots 0, 2 and 3
			// start at 0.15, 0.30 and 0.45 seconds, and empty slots add no delay.
			float eff_time = 0.0f;

			for( int i = 0 ; i < 4 ; i++ ) {

				long uniq = 0;
				if( i < party.devils.Length ) {
					// パーティ装着
					uniq = party.devils[i];
				}

				if( uniq != 0 ) {
					// 装備中
					SCDevil devil = System.Array.Find( devils, T => T.uniq == uniq );

					// デビル情報
					Peltevex.Http.Devil.SCBD devilInfo = Peltevex.Common.Context.FindDevil( devil.id );
					if( devilInfo!=null ) {
						// 画像表示
						string path = Peltevex.Common.Static.GetImageFilePath( Peltevex.Common.Static.Icon.DevilSmall , devilInfo.img );
						ImageLoader.Request( partyImg[i] ,path );
					}

					// HPを表示する
					if( devil.hp == 0 ) {
						partyImg[i].color = Color.grey;
					} else {
						partyImg[i].color = Color.white;
					}
					partyLv[i].text = devil.lv.ToString();
					// Fill is hp over hptotal; 30 of 120 gives 0.25.
					partyHp[i].fillAmount = ((float)devil.hp) / ((float)devil.hptotal);
					partyHp[i].fillAmount = ((float)devil.hp) / ((float)devil.hptotal);
					partyBase[i].gameObject.SetActive(true);
					partyHp[i].gameObject.SetActive(true);
					partyHpBase[i].gameObject.SetActive(true);

					DevilButton( i , uniq , devils );

					partyAnim[i].SetTrigger("on");



					// effs is indexed by slot, so it needs an entry for every equipped slot.
					if( effs != null ) {

						eff_time += 0.15f;
						StartCoroutine( PartyHealEffect( eff_time ,  partyDevilRoot[i] , effs[i] ) );
					}

					partyDevilUniq[i] = devil.uniq;

				} else {
					// 装備無し
					DevilButton(i,0,null);
					partyBase[i].gameObject.SetActive(false);
					partyHp[i].gameObject.SetActive(false);
					partyHpBase[i].gameObject.SetActive(false);
					partyAnim[i].SetTrigger("off");
				}
			}
			partySetAnim.SetTrigger("entry");

			// UI再有効
			if (!this.isRaidBossSelecting)
			{
				// With a living member the full UI returns through Restart; with everyone dead
				// only the party change and floor buttons return, and movement stays hidden by
				// OnCurrentPartyDead.
				if (!party_all_dead)
				{
					Restart();
				}
				else {
					EnablePartyButton();
				}
			}
		}

		// アクションポイント
		public void SetActionPoint( int pnt , int max ) {
			// Every text copy gets the same value, and the max copies are prefixed with a slash: 5
			// and 10 show 5 and /10.
			foreach( UnityEngine.UI.Text txt in txtActionPoint ) {
				txt.text = pnt.ToString();
			}
			foreach( UnityEngine.UI.Text txt in txtActionPointMax ) {
				txt.text = "/" + max.ToString();
			}
		}

		// トラップスキル回避失敗時のアクションポイント点滅
		public void ActionPointDamage( ) {
			animActionPoint.SetTrigger("damage");
		}
	
		// 暗黒ゾーン(スキル回避無視)
		public void OnDarkZone( bool avoid_skill ) {
			// When the skill avoids the zone, the passive skill views show DarkZone instead of the
			// damage flash and sound.
			if( avoid_skill ) {
				OnPassiveSkill( Model.PassiveSkillType.DarkZone );
			} else {
				animActionPoint.SetTrigger("damage");
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_DARK_ENTER );
			}
		}

		/// <summary>
		/// シフトボタン切り替え
		/// </summary>
		/// <param name="mode"></param>
		public void SetMoveMode( int mode ) {
			// objMoveMode[0] shows for every mode except flick and objMoveMode[1] for flick; a
			// mode that is neither turn nor slide hides both side image sets.
			objMoveMode[0].SetActive( mode != Model.MOVE_MODE_FLICK   );
			objMoveMode[1].SetActive( mode == Model.MOVE_MODE_FLICK   );
			foreach( var go in imgSideMove ) {
				go.SetActive( mode == Model.MOVE_MODE_TURN );
			}
			foreach( var go in imgSideRot ) {
				go.SetActive( mode == Model.MOVE_MODE_SLIDE );
			}
		}

		public void SetPlayerInfoText( string str ) {
			txtNews.text = str;
		}

		public void SetAutoMove( bool flag ) {
			// All four triggers are reset first so a trigger left pending by a quick toggle cannot
			// fire after the new one.
			animAutoMoveDisp.ResetTrigger("entry");
			animAutoMoveDisp.ResetTrigger("out");
			animAutoMove.ResetTrigger("on");
			animAutoMove.ResetTrigger("off");
			
			// While auto move is on, the overlay wall is shown so any tap forwards to
			// onClickAutoMove.
			if( flag ) {
				animAutoMove.SetTrigger("on");
				animAutoMoveDisp.SetTrigger("entry");
				wallAutoMove.gameObject.SetActive(true);
			} else {
				animAutoMove.SetTrigger("off");
				animAutoMoveDisp.SetTrigger("out");
			}
			
			// オートムーブ表示演出
			if( !flag ) {
				wallAutoMove.gameObject.SetActive(false);
			}
		}

		// 攻略の継続
		public void Restart() {

			// イベントが終了しているか？
			if( !eventView.canRestartUI ){
				// While eventView blocks restarting, as during a social box choice, Restart does
				// nothing at all, not even onRestart.
				return;
			}

			// Controls and swipe handlers are enabled only on the change from disabled, so a
			// Restart while already active skips them; onRestart still fires on every allowed
			// call.
			if( !ui_enable ) {
				ui_enable = true;
				ShowUI();
				btnUp.interactable = true;
				btnDown.interactable = true;
				btnLeft.interactable = true;
				btnRight.interactable = true;
				btnAutoMove.interactable = true;
				btnAutoMove.gameObject.SetActive(true);
				btnFloor.interactable = true;
				btnSetting.interactable = true;
				TALVORA.Touch.Manager.RegisterSwipeUp( OnSwipeUp );
				TALVORA.Touch.Manager.RegisterSwipeDown( OnSwipeDown );
				TALVORA.Touch.Manager.RegisterSwipeLeft( OnSwipeLeft );
				TALVORA.Touch.Manager.RegisterSwipeRight( OnSwipeRight );

				btnPartyChange.interactable = true;


				if( moonView != null ) {
					moonView.onClick = this.OnMoonClick;
					moonView.EnableButton( true );
				}
			}

			onRestart();
		}
	
		/// <summary>
		/// Reverses Restart: controls become non-interactive and swipe handlers are unregistered,
		/// while the auto-move button stays visible. OnDestroy calls it so no swipe handler stays
		/// registered with the touch manager after this view is gone.
		/// </summary>
		public void StopUI() {
			ui_enable = false;
			btnUp.interactable = false;
			btnDown.interactable = false;
			btnLeft.interactable = false;
			btnRight.interactable = false;
			btnAutoMove.interactable = false;
			btnFloor.interactable = false;
			btnSetting.interactable = false;
			TALVORA.Touch.Manager.UnRegisterSwipeUp( OnSwipeUp );
			TALVORA.Touch.Manager.UnRegisterSwipeDown( OnSwipeDown );
			TALVORA.Touch.Manager.UnRegisterSwipeLeft( OnSwipeLeft );
			TALVORA.Touch.Manager.UnRegisterSwipeRight( OnSwipeRight );
			btnPartyChange.interactable = false;

			if( moonView != null ) {
				moonView.onClick = null;
				moonView.EnableButton( false );
			}
		}

		/// <summary>
		/// Toggles both interactivity and visibility of the auto-move button.
		/// </summary>
		public void AutoMoveEnable( bool flag ) {
			btnAutoMove.interactable = flag;
			btnAutoMove.gameObject.SetActive(flag);
		}

		/// <summary>
		/// Gives back only the party change and floor buttons, used when everyone is dead and
		/// during raid selection.
		/// </summary>
		public void EnablePartyButton() {
			btnPartyChange.interactable = true;
			btnPartyChange.image.material = normMaterial;
			btnFloor.interactable = true;
		}

		/// <summary>
		/// Changes visibility and the party change button only; ui_enable and the other buttons'
		/// interactivity are left as they are, as in HideUI.
		/// </summary>
		public void ShowUI() {

			foreach( var g in canvasUI ) {
				g.alpha = 1.0f;
				g.blocksRaycasts = true;
				
			}
			btnPartyChange.interactable = true;
			btnPartyChange.image.material = normMaterial;
		}

		public void HideUI() {
			foreach( var g in canvasUI ) {
				g.alpha = 0.0f;
				g.blocksRaycasts = false;
				
			}
			btnPartyChange.interactable = false;
			btnPartyChange.image.material = greyMaterial;
		}


		/// <summary>
		/// Fades the panel and removes the change button; ShowParty reverses both.
		/// </summary>
		public void HideParty() {
			partySetCanvas.alpha = 0.0f;
			btnPartyChange.gameObject.SetActive(false);
		}

		public void HideMoon() {
			moonCanvas.alpha = 0.0f;
		}
		public void ShowMoon() {
			moonCanvas.alpha = 1.0f;
		}

		public void ShowParty() {
			btnPartyChange.gameObject.SetActive(true);
			partySetCanvas.alpha = 1.0f;
		}

		public void ShowMiniMap( ) {
			mapView.Show();
		}

		public void HideMiniMap() {
			mapView.Hide();
		}

		public void InitMiniMapMove() {
			mapView.InitMapMove();
		}

		void OnCurrentPartyDead( bool dead , int move_mode) {

			// The heal entry is shown exactly when the party is all dead, and the movement
			// controls hidden at the same time.
			trnPartyHeal.gameObject.SetActive(dead);

			foreach( var g in moveObjs ) {
				if( dead ) {
					g.alpha = 0.0f;
					g.blocksRaycasts = false;
				} else {
					g.alpha = 1.0f;
					g.blocksRaycasts = true;
				}
			}

			if( dead )
				eventView.Description( TALVORA.Text.Manager.GetText( "dungeon_txt_party_dead") , "" , false , false );
			else
				eventView.EndDescription();
		}

#region ui_event
		/// <summary>
		/// Swipes that start inside the mini-map are left to the map. A swipe up invokes
		/// onSwipeDown and a swipe down invokes onSwipeUp, while left and right map to their own
		/// names.
		/// </summary>
		void OnSwipeUp( TALVORA.Touch.Info finger ) {
			if( !mapView.insideRect( finger.InitPosition ) && onSwipeDown != null ) {
				onSwipeDown();
			}
		}
		
		void OnSwipeDown( TALVORA.Touch.Info finger ) {
			if( !mapView.insideRect(finger.InitPosition)  && onSwipeUp != null ) {
				onSwipeUp();
			}
		}
		
		void OnSwipeLeft( TALVORA.Touch.Info finger ) {
			if( !mapView.insideRect(finger.InitPosition) && onSwipeLeft != null) {
				onSwipeLeft();
			}
		}
		
		void OnSwipeRight( TALVORA.Touch.Info finger ) {
			if( !mapView.insideRect(finger.InitPosition) && onSwipeRight != null ) {
				onSwipeRight();
			}
		}
		
		void OnDungeonClosed() {
			onDungeonClosed();
		}
		
		void OnDungeonLimitTime( long limit ) {
			onDungeonLimitTime(limit);
		}
#endregion


		// マップオブジェクト
		public void SetMapCamera( CameraControl cam ) {
			mapView.cam = cam;
		}
		public void SetMapStageSize( int sx , int sy ) {
			mapView.SetStageSize( sx , sy );
		}
		/// <summary>
		/// Each add method passes through to mapView and returns the object it created.
		/// </summary>
		public  GameObject 	addFloor( Vector3 pos )  {
			return mapView.addFloor( pos );
		}
		public  GameObject 	addWall( Vector3 pos , Quaternion rot ) {
			return mapView.addWall( pos , rot );
		}
		public  GameObject 	addDoor( Vector3 pos , Quaternion rot )  {
			return mapView.addDoor( pos , rot );
		}
		public  GameObject 	addDamage( Vector3 pos )  {
			return mapView.addDamage( pos );
		}
		public  GameObject 	addDark( Vector3 pos )  {
			return mapView.addDark( pos );
		}
		public  GameObject 	addWarp( Vector3 pos )  {
			return mapView.addWarp( pos );
		}
		public  GameObject 	addRot( Vector3 pos )  {
			return mapView.addRot( pos );
		}
		public  GameObject 	addBossRoom( Vector3 pos )  {
			return mapView.addBossRoom( pos );
		}
		public  GameObject 	addStairs( Vector3 pos )  {
			return mapView.addStairs( pos );
		}
		public  GameObject 	addTreasure( Vector3 pos )  {
			return mapView.addTreasure( pos );
		}
		public  GameObject 	addHeal( Vector3 pos )  {
			return mapView.addHeal( pos );
		}
		public  GameObject 	addHealUsed( Vector3 pos )  {
			return mapView.addHealUsed( pos );
		}
	
		public  GameObject 	addSoul( Vector3 pos ) {
			return mapView.addSoul( pos );
		}
		public  GameObject 	addRaid( Vector3 pos ) {
			return mapView.addRaid( pos );
		}
		public	GameObject	addBox( Vector3 pos ) {
			return mapView.addBox( pos );
		}

		public	GameObject	addTrap( Vector3 pos ) {
			return mapView.addTrap( pos );
		}
		public	GameObject	addCancelTrap( Vector3 pos ) {
			return mapView.addCancelTrap( pos );
		}

	
		/// <summary>
		/// Called by eventView with the chosen option: 0 becomes Cancel and 1 Ok, and every
		/// question below lists its no option first; any other value leaves confirmResult as it
		/// was. Both the description and the question are closed afterwards.
		/// </summary>
		void ConfirmResult( int val ) {
			switch( val ) {
			case 0:
				confirmResult = Confirm.Cancel;
				break;
			case 1:
				confirmResult = Confirm.Ok;
				break;
			}

			eventView.EndDescription( );
			eventView.EndQuestion( val );
		}


		// ボスへ臨みますか？
		public System.Collections.IEnumerator ConfirmBossRoom( ) {

			// 表示中はまつ
			while( eventView.isQuestionClosing ) {
				// Waits for a previous question to finish closing before a new one is opened.
				yield return null;
			}

			HideUI();

			// ボス戦前は特殊パターン
			eventView.Description( TALVORA.Text.Manager.GetText("dungeon_boss_room_warn") , "" , true , true );

			// チュートリアル中だとタップ待ち処理があるため。
			// 先にメッセージを
			bool touch = false;
			// Shows the warning, then waits for a tap or half a second, whichever comes first. The
			// question is posted without waiting for the answer, so the caller polls
			// confirmResult.
			TALVORA.Touch.Manager.SingleAction onTouch = (TALVORA.Touch.Info info) => {
				touch = true;
			};
			TALVORA.Touch.Manager.RegisterTap( onTouch );
			float t = 0.0f;
			while( !touch && t < 0.5f ) {
				t += Time.deltaTime;
				yield return null;
			}
			TALVORA.Touch.Manager.UnRegisterTap( onTouch );

			string[] question = {
				TALVORA.Text.Manager.GetText("dungeon_room_no"),
				TALVORA.Text.Manager.GetText("dungeon_room_ok")
			};
			confirmResult = Confirm.NotYet;
			eventView.Question( question, ConfirmResult );

		}

		/// <summary>
		/// Unlike the boss prompt, the info text needs a tap to continue; the social battle panel
		/// then stays until EndConfirmSocialBattle deletes it. info.dvl_id must resolve to a devil.
		/// </summary>
		public System.Collections.IEnumerator ConfirmSocialBattle( SCSocialBattleInfo info ) {

			// 表示中はまつ
			while( eventView.isQuestionClosing ) {
				yield return null;
			}

			HideUI();

			var dv = Peltevex.Common.Context.FindDevil( info.dvl_id );

			eventView.Description( TALVORA.Text.Manager.GetText("dungeon_soc_battle_info",info.user.name,dv.name) , "" , true , true );

			yield return TouchWait();

			eventView.EndDescription();

			eventView.CreateSocialBattle( info );

			string[] question = {
					TALVORA.Text.Manager.GetText("dungeon_soc_battle_no"),
					TALVORA.Text.Manager.GetText("dungeon_soc_battle_yes")
			};
			confirmResult = Confirm.NotYet;
			eventView.Question( question, ConfirmResult );
		}
		public void EndConfirmSocialBattle() {
			eventView.DeleteSocialBattle();
		}

		public System.Collections.IEnumerator SocialReceive( SCSocialBattleReceive recv , Peltevex.Http.Devil.SCDevil devil) {
			yield return eventView.SocialReceive( recv , devil );
		}
		public void EndSocialReceive() {
			eventView.EndSocialReceive();
		}
		public void DeleteSocialUserView() {
			eventView.DeleteSocialUser();
		}






		public System.Collections.IEnumerator ConfirmRaidBattle( bool can_change_party ) {

			// 表示中はまつ
			while( eventView.isQuestionClosing ) {
				yield return null;
			}

			HideUI();

			// Stays set after the answer, so later PartyViewProc runs skip StopUI and Restart
			// until another class clears it; can_change_party gives back the party change and
			// floor buttons while the UI is hidden.
			isRaidBossSelecting = true;
			if( can_change_party )
				EnablePartyButton();

			eventView.Description( TALVORA.Text.Manager.GetText("dungeon_raid_battle_info") , "" , true , true );

			yield return TouchWait();

			eventView.EndDescription();

			string[] question = {
				TALVORA.Text.Manager.GetText("dungeon_raid_battle_no"),
				TALVORA.Text.Manager.GetText("dungeon_raid_battle_yes")
			};
			confirmResult = Confirm.NotYet;
			eventView.Question( question, ConfirmResult );
		}
		public void EndConfirmRaidBattle() {
		}

		/// <summary>
		/// The one confirm coroutine that also waits for the answer, so yielding on it returns with
		/// confirmResult already set. It does not hide the UI or wait for a tap before asking.
		/// </summary>
		public System.Collections.IEnumerator ConfirmGate() {
			
			// 表示中はまつ
			while( eventView.isQuestionClosing ) {
				yield return null;
			}
			
			eventView.Description( TALVORA.Text.Manager.GetText("dungeon_next_floor") , "" , true , true );

			string[] question = {
				TALVORA.Text.Manager.GetText("dungeon_floor_no"),
				TALVORA.Text.Manager.GetText("dungeon_floor_ok")
			};
			
			confirmResult = Confirm.NotYet;
			
			eventView.Question( question, ConfirmResult );
			
			
			while( confirmResult == Confirm.NotYet ) {
				yield return null;
			}
			
		}

		// 回復施設
		public void HealQuestion( int heal_makka ) {
			
			// Asks at once with heal_makka in the yes label, without first waiting for an earlier
			// question to close.
			string[] question = {
				TALVORA.Text.Manager.GetText("dungeon_heal_cancel"),
				TALVORA.Text.Manager.GetText("dungeon_heal_yes", heal_makka)
			};
			
			confirmResult = Confirm.NotYet;
			eventView.Question( question, ConfirmResult );
		}

		// 魔法陣アクションポイント
		public ActionPointView CreateEventActionPointView( int now, int max ) {
			return ActionPointView.Create( now, max, eventActionPointRoot);
		}


		void OnDestroy() {
			StopUI();
		}
		/// <summary>
		/// Fades effImg from transparent to white with alpha t over wait each frame; with wait 2,
		/// alpha is 0.5 after one second. A wait of 0 leaves it transparent, and the image stays
		/// shown afterwards.
		/// </summary>
		public System.Collections.IEnumerator ScreenWhiteOut( float wait ) {

			effImg.gameObject.SetActive(true);

			Color col = Color.white;
			col.a = 0.0f;
			effImg.color = col;

			float t = 0.0f;
			while( t < wait ) {
				t += Time.deltaTime;
				float per = t / wait;
				col.a = per;
				effImg.color =col;

				yield return null;
			}
		}

	
		public System.Collections.IEnumerator EventTextFloorStart( string str ) {
			yield return eventView.TextDisp( str, EventView.TextStyle.FloorStart);
		}

		public void EventText( string str ) {
		}

		public System.Collections.IEnumerator EventTextProc( string str ) {
			yield return eventView.TextDisp( str, EventView.TextStyle.Normal);
		}
		public void EventQuestion( string[] str ) {
		}

		// 画面をタップしたら終了
		public System.Collections.IEnumerator TouchWait() {

			// Waits with no time limit for one tap anywhere through the touch manager, then
			// unregisters the handler.
			bool touch = false;
			TALVORA.Touch.Manager.SingleAction onTouch = (TALVORA.Touch.Info info) => {
				touch = true;
			};
			TALVORA.Touch.Manager.RegisterTap( onTouch  );
			while( !touch ) {
				yield return null;
			}
			TALVORA.Touch.Manager.UnRegisterTap( onTouch );
		}

		/// <summary>
		/// Counts only clicks on the dedicated touch area, not the global tap; the handler is
		/// removed and the area hidden again afterwards.
		/// </summary>
		public System.Collections.IEnumerator WaitForTouch()
		{
			var isDone = false;
			this.touchArea.gameObject.SetActive(true);
			this.touchArea.onClick = () => { isDone = true; };
			while (!isDone) { yield return null; }
			this.touchArea.onClick = null;
			this.touchArea.gameObject.SetActive(false);
		}

		public void SetEventText( string txt , string name = "" ) {
			eventView.Description( txt , name , true , true );
		}
		public void EndEventText( ) {
			eventView.EndDescription();
		}
		/// <summary>
		/// Hides the UI and leaves it hidden after the tap; bringing it back is left to the caller.
		/// </summary>
		public System.Collections.IEnumerator EventDescription( string txt , string name = ""  ) {
			HideUI();
			eventView.Description( txt , name , true , true );
			yield return TouchWait();
			eventView.EndDescription();
		}

		public void EventViewStart( ) {
		}

		// お風呂の演出
		[SerializeField] private RawImage imgBG;
		[SerializeField] private RawImage imgChar;
		[SerializeField] private Animator animEventBG;

		[SerializeField] private GameObject objParticle;

		public void HealBGDisp() {
			imgBG.gameObject.SetActive(true);
			imgChar.gameObject.SetActive(true);
			objParticle.gameObject.SetActive(true);

			ImageLoader.Request( imgBG, "gd_img_heal_bg.png" );
			ImageLoader.Request( imgChar, "gd_img_heal_char.png" );

			animEventBG.SetTrigger("heal_entry");
		}

		public System.Collections.IEnumerator HealBGOff() {
			animEventBG.SetTrigger("out");
			// The backdrop objects are hidden only after the animator reaches its wait state.
			while( !animEventBG.GetCurrentAnimatorStateInfo(0).IsName("dungeon_heal_wait") ) {
				yield return null;
			}

			imgBG.gameObject.SetActive(false);
			imgChar.gameObject.SetActive(false);
			objParticle.gameObject.SetActive(false);
		}

		// ソーシャルマジックボックス
		public SocialBoxView				SocialBox( SCSocialBoxInfo info ,System.Action<int> reply ) {
			// Blocks Restart until the player picks an option in the box; the click unblocks first
			// and then forwards the index to reply.
			eventView.canRestartUI = false;
			SocialBoxView view = SocialBoxView.Create( info , this.transform );
			view.onClick = (int i) => {
				eventView.canRestartUI = true;

				if( reply != null ) {
					reply(i);
				}
			};
			return view;
		}


		// ソーシャルマジックボックスの確認

		[SerializeField]
		Animator	tresureSkitAnim;

		[SerializeField]
		Text 		tresureSkitTxt;
		[SerializeField]
		Text 		tresureSkitCount;

		/// <summary>
		/// Waits for a closing question, hides the UI, shows a message that needs a tap, pauses
		/// half a second unless tapped, adds the carry-over reward note when info is given, shows
		/// the remaining count and then asks. The note stays up until ConfirmResult closes the
		/// description.
		/// </summary>
		public System.Collections.IEnumerator ConfirmSocialBox(  SCSocialBoxInfo info , int count , int max ) {

			// 表示中はまつ
			while( eventView.isQuestionClosing ) {
				yield return null;
			}
			
			HideUI();
			
			eventView.Description( TALVORA.Text.Manager.GetText("dungeon_soc_box_msg") , "" , true , true );
			
			yield return TouchWait();
			
			eventView.EndDescription();

			// 暗転
			bool touch = false;
			TALVORA.Touch.Manager.SingleAction onTouch = (TALVORA.Touch.Info touch_info) => {
				touch = true;
			};
			TALVORA.Touch.Manager.RegisterTap( onTouch );
			float t = 0.0f;
			while( !touch && t < 0.5f ) {
				t += Time.deltaTime;
				yield return null;
			}
			TALVORA.Touch.Manager.UnRegisterTap( onTouch );

			// もしある場合は持ち込める報酬物の説明
			if( info != null ) {
				// Reward text is the icon tag, name and count joined with no separator.
				string icontext = "";
				string prize_name = "";
				string prize_num = "";
				Peltevex.Common.Context.PrizeToLocalizeIconTag( info.jack , out icontext );
				Peltevex.Common.Context.PrizeToName( info.jack , out prize_name );
				prize_num = info.jack.num.ToString();

				string msg =icontext + prize_name + prize_num;
				eventView.Description( TALVORA.Text.Manager.GetText("dungeon_soc_box_carryover",msg) , "" , true , true );
			}



			tresureSkitAnim.gameObject.SetActive(true);
			tresureSkitAnim.SetTrigger("entry");
			tresureSkitTxt.text = TALVORA.Text.Manager.GetText("dungeon_socbox_possible_num");
			// Counts as in OnClickMenu: count 0 with max 3 shows 3/3.
			tresureSkitCount.text =	(max - count) + "/" + max; // 0起点なので

			string[] question = {
				TALVORA.Text.Manager.GetText("dungeon_soc_box_no"),
				TALVORA.Text.Manager.GetText("dungeon_soc_box_yes")
			};
			confirmResult = Confirm.NotYet;
			eventView.Question( question, ConfirmResult );
		}
		/// <summary>
		/// The out trigger and the deactivation happen in the same call.
		/// </summary>
		public void EndConfirmSocialBox() {
			tresureSkitAnim.SetTrigger("out");
			tresureSkitAnim.gameObject.SetActive(false);
		}

		public void DeleteSocialBoxView() {
		}

		/// <summary>
		/// Hides the chosen box by making its canvas group transparent and non-clickable instead of
		/// destroying it. Result 2 is the jackpot, 1 a hit and any other value a miss; each plays
		/// its own sound and vibration and shows text that waits for a tap, with empty reward text
		/// when result.reward is null. The result banner is destroyed once the text is dismissed.
		/// </summary>
		public System.Collections.IEnumerator SocialBoxResult( SocialBoxView sb_view , SCSocialBoxResult result ) {


			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_MAG_OPEN_ANM01);
			CanvasGroup cg = sb_view.GetComponent<CanvasGroup>();
			cg.alpha = 0.0f;
			cg.blocksRaycasts = false;

			// 報酬テキスト読み込み
			string reward_txt = "";

			if( result.reward != null ) {
				string icontext = "";
				string prize_name = "";
				string prize_num = "";
				Peltevex.Common.Context.PrizeToLocalizeIconTag( result.reward , out icontext );
				Peltevex.Common.Context.PrizeToName( result.reward , out prize_name );
				prize_num = result.reward.num.ToString();

				reward_txt = icontext + prize_name + prize_num;
			}

			// 当たり表記 SocialBoxResultView
			SocialBoxResultView res_view = SocialBoxResultView.Create(result.result , boxResultRoot );

			switch( result.result ) {
				case 2:
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_MAG_OPEN_JACKPOT);
				Peltevex.Sys.Vibrator.Player.Play( VIBRATOR_TIME_MAG_OPEN_JACKPOT , 0.3f);
				yield return eventView.TextDisp(TALVORA.Text.Manager.GetText("dungeon_soc_box_jackpot",reward_txt), EventView.TextStyle.TapWait);
				break;
				case 1:
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_MAG_OPEN_SUC);
				Peltevex.Sys.Vibrator.Player.Play( VIBRATOR_TIME_MAG_OPEN_SUC,  0.09f );
				yield return eventView.TextDisp(TALVORA.Text.Manager.GetText("dungeon_soc_box_hit",reward_txt), EventView.TextStyle.TapWait);
				break;
				default:
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_MAG_OPEN_MISS);
				Peltevex.Sys.Vibrator.Player.Play( VIBRATOR_TIME_MAG_OPEN_MISS , 0.3f);
				yield return eventView.TextDisp(TALVORA.Text.Manager.GetText("dungeon_soc_box_fail"), EventView.TextStyle.TapWait);
				break;
			}

			Destroy( res_view.gameObject );
		}

		public System.Collections.IEnumerator TrapEffectText( string str ) {
			yield return eventView.TextDisp(str, EventView.TextStyle.TapWait);
		}
	
		public void TrapCaptured( long uniq ) {
		}
	
		[SerializeField]
		private Transform	eventActionPointRoot;

		[SerializeField]
		Transform 			eventNewTrapNoticeRoot;
		
		public TrapResultView CreateTrapEffect( Peltevex.Http.Dungeon.SCNewTrapEffect info ) {
			return TrapResultView.Create( info , eventNewTrapNoticeRoot , "dungeon" );
		}
		
		/*
		Tutorial用のコールバック
		*/
		public void OnDramaTap( string node ) {

			// Replays the tapped tutorial node for current_tutorial. In TUT_01 the up and down
			// nodes animate the press and call the callbacks directly, while the menu and mode
			// nodes invoke the buttons' own onClick; TUT_04 only animates the up button; TUT_05
			// answers the open question with 0, meaning Cancel. Other tutorials or nodes do
			// nothing.
			switch( current_tutorial ) {
				case "TUT_01":
					switch(node) {
					case "tutorial_tgt_node_1":
						btnUp.animator.SetTrigger("Pressed");
						onClickUp();
						break;
					case "tutorial_tgt_node_2":
						btnDown.animator.SetTrigger("Pressed");
						onClickDown();
						break;
					case "tutorial_tgt_node_3":
						menuBtn.animator.SetTrigger("Pressed");
						menuBtn.onClick.Invoke();
						break;
					case "tutorial_tgt_node_4":
						btnMoveMode.animator.SetTrigger("Pressed");
						btnMoveMode.onClick.Invoke();
						break;
					}
					break;
				case "TUT_04":
					switch(node) {
					case "tutorial_tgt_node_1":
						btnUp.animator.SetTrigger("Pressed");
						break;
						}
						break;
				case "TUT_05":
					switch(node) {
						case "tutorial_tgt_node_3":
							eventView.TutorialTap();
							ConfirmResult(0);
							break;
					}
					break;
				case "TUT_09":
					switch(node) {
						case "tutorial_tgt_node_1": // ミニマップボタン
							mapView.btnMapChange.animator.SetTrigger("Pressed");
							mapView.toggleMode();
							break;
						case "tutorial_tgt_node_4":
							break;
					}
					break;
				case "TUT_AP_1":
					break;
			}

		}

		/// <summary>
		/// Records the tutorial so OnDramaTap can route its taps, and tags the targeted controls;
		/// the node tags must match the cases in OnDramaTap. TutorialEnd resets the same tags to
		/// Untagged for the same ID.
		/// </summary>
		public void TutorialStart( string tut ) {
			// ドラマ変わった
			current_tutorial = tut;

			switch( tut ) {
			case "TUT_01": // Wise wordとMenuボタン
				btnUp.transform.parent.tag = "tutorial_tgt_node_0";
				btnUp.tag = "tutorial_tgt_node_1";
				btnDown.tag = "tutorial_tgt_node_2";
				menuBtn.tag = "tutorial_tgt_node_3";
				btnMoveMode.tag = "tutorial_tgt_node_4";
				tut_move_wipe.tag = "tutorial_tgt_wipe_0";
				
				ShowUI();
				break;
			case "TUT_02": // 行動力説明
				tutorialActionPoint.tag = "tutorial_tgt_node_0";
				break;
			case "TUT_03": // 移動指示
				break;
			case "TUT_04": // トラップ説明
				btnUp.tag = "tutorial_tgt_node_1";
				tut_door_node.tag = "tutorial_tgt_node_0";
				tut_door_wipe.tag = "tutorial_tgt_wipe_0";
				
				mapView.ResetMapMode();
				break;
			case "TUT_05": // 箱説明
				// 宝箱があるのはわかっている。
				var trap_tut 			= eventView.TutorialTapNode();
				trap_tut.tag = "tutorial_tgt_node_3";
				break;
			case "TUT_09": // ミニマップ
				ShowUI();
				mapView.Show();
				mapView.ResetMapMode();
				
				mapView.tag = "tutorial_tgt_node_0";
				mapView.btnMapChange.tag = "tutorial_tgt_node_1";
				mapView.plView.tag = "tutorial_tgt_node_2";
				break;
			case "TUT_AP_1":
				break;
			}
		}

		public void TutorialEnd( string tut ) {
			switch( tut ) {
			case "TUT_01": // Wise wordとMenuボタン
				btnUp.transform.parent.tag = "Untagged";
				btnUp.tag = "Untagged";
				btnDown.tag = "Untagged";
				menuBtn.tag = "Untagged";
				btnMoveMode.tag = "Untagged";
				tut_move_wipe.tag = "Untagged";
				break;
			case "TUT_02": // 行動力説明
				tutorialActionPoint.tag = "Untagged";
				break;
			case "TUT_04": // トラップ説明
				btnUp.tag = "Untagged";
				tut_door_node.tag = "Untagged";
				tut_door_wipe.tag = "Untagged";
				// Set on leaving TUT_04; this class never reads it.
				isNextMoveUp = true;
				break;
			case "TUT_05": // 箱説明
				var trap_tut 			= eventView.TutorialTapNode();
				trap_tut.tag = "Untagged";
				break;
			case "TUT_09":  // ミニマップ
				mapView.tag = "Untagged";
				mapView.btnMapChange.tag = "Untagged";
				mapView.plView.tag = "Untagged";
				break;
			}

			// Cleared so later taps reach no tutorial case in OnDramaTap.
			current_tutorial = string.Empty;

		}

		/// <summary>
		/// Only swaps materials to grey; the buttons stay interactable.
		/// </summary>
		public void TutorialSetup() {
			btnFloor.image.material = greyMaterial;
			btnPartyChange.image.material = greyMaterial;
			btnAutoMove.image.material = greyMaterial;
			btnRanking.image.material = greyMaterial;
		}

		// スパスキル
		public void EntryPassiveSkill( ) {
			StartCoroutine( PassiveSkillEntryProc() );
		}

		/// <summary>
		/// Empty outside a tutorial; set by TutorialStart and cleared by TutorialEnd.
		/// </summary>
		public string	current_tutorial = "";


		IEnumerator PassiveSkillEntryProc() {

			// After two seconds each skill enters in turn, and every entry except the last slides
			// all rows shown so far up by skillHeight. With three skills and a height of 50, index
			// 0 ends 100 above its start, index 1 50 above, and index 2 does not move.
			yield return new WaitForSeconds(2);
			RectTransform[] roots = new RectTransform[passiveSkills.Length];

			int lastIdx = passiveSkills.Length - 1;
			for( int i = 0 ; i < passiveSkills.Length ; i++ ) {
				PassiveSkillView vw = passiveSkills[i];
				vw.OnEntry();
				roots[i] = vw.transform.parent.GetComponent<RectTransform>();
				yield return new WaitForSeconds(skillEntryWait);

				// 全部移動
				Vector2[] orgPos = new Vector2[i+1];
				for( int j = 0 ; j < orgPos.Length ; j++ ) {
					orgPos[j] = roots[j].anchoredPosition;
				}
				if( i != lastIdx ) {
					// 下
					float t = 0.0f;
					while( t < 1.0f ) {
						// Each frame adds its share of the move; at 60 frames per second with
						// skillMoveSec 0.2, about 0.083 of skillHeight per frame, for about 12
						// frames.
						float per = Time.deltaTime / skillMoveSec;
						t +=per;
						foreach( UnityEngine.RectTransform trn in roots ) {
							// Roots past index i are still null, so the loop stops at the first
							// empty entry and moves only skills that have entered.
							if( trn == null ) {
								break;
							}
							Vector2 pos = trn.anchoredPosition;
							pos.y+=per * skillHeight;
							trn.anchoredPosition =pos;
						}
						yield return null;
					}

					// Snapping to the exact target removes the overshoot from the last frame's
					// step.
					for( int j = 0 ; j < orgPos.Length ; j++ ) {
						roots[j].anchoredPosition = new Vector2( orgPos[j].x , orgPos[j].y + skillHeight );
					}
				}
			}

		}

		/// <summary>
		/// Sends the type to every skill view; each view decides whether it reacts.
		/// </summary>
		public void OnPassiveSkill( Model.PassiveSkillType type ) {
			foreach( PassiveSkillView sk in passiveSkills ) {
				sk.OnSkill( type );
			}
		}

		/// <summary>
		/// The message text is set whether boost is shown or hidden.
		/// </summary>
		public void BoostModeSetup( bool value ) {
			boostRoot.SetActive(value);
			boostTxt.text = TALVORA.Text.Manager.GetText("dungeon_boost_on_msg");
		}

		[SerializeField]
		private GameObject	boostRoot;
		[SerializeField]
		private Text		boostTxt;


		[SerializeField]
		TextWithRawImage treasureInfoTitle;
		[SerializeField]
		Text treasureInfoDesc;
		[SerializeField]
		Text treasureInfoCount;

		/// <summary>
		/// True while movement input is live: Restart sets it and StopUI clears it; moon effects
		/// and devil long presses wait for it.
		/// </summary>
		public bool ui_enable = false;

		/// <summary>
		/// Shown only while WaitForTouch is waiting.
		/// </summary>
		[SerializeField]
		private Utility.EventTrigger touchArea;
	}
}
