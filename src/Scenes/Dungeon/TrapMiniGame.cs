/*
 * Runs the dungeon trap card mini-game as a chain of stages: an alert and greeting, cards dealt
 * with one good card at a random index, a spline shuffle, a timed pick, then reveals, a result
 * effect and the trap model's result animation. Each stage's *_Init method starts a coroutine, and
 * each coroutine sets the next Mode when it ends, so stages run Init, Start, Shuffle, Select,
 * Result, Term in that order. Proc advances the mode and returns false once Term is reached, after
 * which Result holds the outcome. Every pause length is read from the serialized waitSec table
 * through GetWaitTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Touch;
using Peltevex.Utility;
using Peltevex.Sys;
using Peltevex.Common;
using Peltevex.Game.Facility;
using Peltevex.Scenes.Dungeon.MapModel;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// 罠ミニゲーム
	/// </summary>
	public class TrapMiniGame : MonoBehaviour{

		/// <summary>
		/// Holds 1 when the picked card was the good one and -1 otherwise, which includes running
		/// out of time with no pick.
		/// </summary>
		public struct GameResult{
			public int result;		// クエリ結果
		}
		private enum Mode {
			Init,
			Start,
			Shuffle,
			Select,
			Result,
			Term
		}

		/// <summary>
		/// Each value is a key into waitSec; only the matching entry's seconds decide how long that
		/// pause lasts.
		/// </summary>
		private enum WaitIdx{
			Alert,						// アラート表示ウェイト
			Greeting,					// 挨拶(セリフスキップ可能)
			GreetingOut,				// 挨拶消しウェイト
			CardEntry,					// カード入場(タップスキップ可能)
			TapWait,					// タップ入力ウェイト
			Turn,						// カードめくり
			Shuffle,					// シャッフル移動
			ShuffleDelay,				// シャッフルディレイ
			OpenSelected,				// 選択カードオープン
			OpenRest,					// 残りカードオープン
			CardOut,					// カード退場
			ResultEff,					// リザルトエフェクト
			ModelOut,					// ミニゲーム罠モデル消去
			MsgOut						// メッセージアウト
		}
		/// <summary>
		/// One inspector row pairing a wait slot with seconds; GetWaitTime uses the first row whose
		/// idx matches.
		/// </summary>
		[System.Serializable]
		private class WaitSec {
			public WaitIdx idx;
			public float wait;
		}

		[SerializeField] private Animator alertAnim;					// アラートアニメ
		[SerializeField] private Text[] alertTxt;						// アラートテキスト
		[SerializeField] private GameObject msgObj;						// 吹き出しルートオブジェクト
		[SerializeField] private Text[] msgTxt;							// 吹き出しテキスト
		[SerializeField] private Animator shuffleAnim;					// シャッフル演出アニメ
		/// <summary>
		/// One card is instantiated under each root, so this length sets the card count and the
		/// order of the cards array.
		/// </summary>
		[SerializeField] private RectTransform[] cardRoot;				// カードルート
		TrapCard[] cards;												// カード
		[SerializeField] private GameObject cardObj;					// カードオブジェクト
		[SerializeField] private Button[] cardBtn;						// カードタップボタン
		/// <summary>
		/// These are the transforms ShuffleProc moves; each travels from its own position to a
		/// position taken from the shuffled list.
		/// </summary>
		[SerializeField] private RectTransform[] shuffleRoot;			// シャッフル座標ルート
		[SerializeField] private Animator bgAnim;						// 背景アニメ

		[SerializeField] private Animator limitTimeAnim;				// 制限時間表示アニメ
		[SerializeField] private Text limitTimeTxt;						// 制限時間表示テキスト

		[SerializeField] private Animator disasterTypeAnim;				// 災事アニメ
		[SerializeField] private Text disasterTypeTxt;					// 災事テキスト

		[SerializeField] private Transform effRoot;						// 結果演出ルートオブジェクト
		[SerializeField] private WaitSec[] waitSec;						// 各ウェイト

		/// <summary>
		/// Shared control points placed between every spline's start and end, so all moving roots
		/// pass through the same middle path.
		/// </summary>
		[SerializeField] private RectTransform[] splinePnts;			// スプライン制御点

		private static readonly float effectWaitTime = 2f;

		private MapModel.MapTrap trapMdl;								// 罠モデル

		private TALVORA.Common.Mode mode;									// モード
		/// <summary>
		/// Index into cards of the good card, from 0 to TRAP_IMG_NUM - 1.
		/// </summary>
		private int bingo;												// 当たりカード画像
		/// <summary>
		/// -1 means no pick yet; click handlers set it only while it is still -1.
		/// </summary>
		private int selected = -1;										// 選択カードのインデックス
		private static readonly int LIMIT_TIME = 15;					// 制限時間（秒）
		private const int TRAP_IMG_NUM = 3;								// カード枚数

		const float VIBRATOR_TIME_TRAP = 2.2f;

		public GameResult Result;

		public bool isTutorial;
		/// <summary>
		/// StartProc sets this true in tutorial runs and then waits, since nothing in this class
		/// sets it back to false.
		/// </summary>
		public bool isTutorialPlaying;


		/// <summary>
		/// 生成
		/// </summary>
		public static TrapMiniGame Create(){
			// Loads the trap UI prefab on the UI layer and returns its TrapMiniGame component.
			var model = Sys.UI.Manager.Create<TrapMiniGame>(
				"Prefabs/Dungeon/dungeon_trap_ui",
				null,
				"dungeon_trap",
				null,
				TALVORA.uGUI.Layer.UI,
				true
			);
			return	model;
		}

		/// <summary>
		/// テクスチャのロードをリクエスト
		/// </summary>
		/// <param name="card">カードオブジェクト</param>
		/// <param name="name">アセット名</param>
		public static void Request( GameObject card, string name ){
			// Reuses the card's load proxy or adds one, then points its callback at the renderer's
			// main texture, so the texture is applied when the named asset finishes loading; a
			// loaded object that is not a Texture casts to null.
			var rend = card.GetComponent<Renderer>();

			var loader = card.GetComponent<TALVORA.Ab.LoadProxy>();
			if (loader == null) {
				loader = card.gameObject.AddComponent<TALVORA.Ab.LoadProxy>();
			}

			loader.onLoaded = (o, proxy ) => {
				rend.material.SetTexture("_MainTex", o as Texture );
			};
			TALVORA.Ab.ProxyManager.Load( name, loader );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="viewTransform">親</param>
		/// <param name="mapTrap">罠モデル</param>
		/// <param name="isTutorial_">チュートリアルか</param>
		public void Init( Transform viewTransform, MapTrap mapTrap, bool isTutorial_ ){

			trapMdl = mapTrap;
			// The trap model stays hidden until StartProc shows it after the alert.
			trapMdl.gameObject.SetActive( false );

			this.isTutorial = isTutorial_;
			this.isTutorialPlaying = false;

			// Init_Init moves straight on to Start, so the first real stage begins on the first
			// Proc call.
			mode = TALVORA.Common.Mode.create<Mode>( this );
			mode.set( Mode.Init );
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <returns>FALSEをリターンしたら終了</returns>
		public bool Proc(){
			// Checked after proc so the call that reaches Term already returns false.
			mode.proc();
			if (mode.get() == (int)Mode.Term) {
				return false;
			}
			return	true;
		}

		/// <summary>
		/// 解放
		/// </summary>
		public void Term(){
			mode.term();
		}

		/// <summary>
		/// 初期化モード
		/// </summary>
		private void Init_Init(){
			mode.set( Mode.Start );
		}

		/// <summary>
		/// スタートモード
		/// </summary>
		private void Start_Init(){
			StartCoroutine( StartProc() );
		}

		/// <summary>
		/// スタート処理
		/// </summary>
		private IEnumerator StartProc(){

			// Each intro step waits on a waitSec delay, an animator state or a model flag before
			// the next one begins.
			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_APR_ANM01 );

			Peltevex.Sys.Vibrator.Player.Play( VIBRATOR_TIME_TRAP, 0.3f );

			if( msgObj != null ){
				msgObj.gameObject.SetActive( false );
			}

			bgAnim.SetTrigger( "entry" );

			// 開始
			alertTxt[0].text = TALVORA.Text.Manager.GetText("dungeon_trap_alert_txt_0" );
			alertTxt[1].text = TALVORA.Text.Manager.GetText("dungeon_trap_alert_txt_1" );
			alertAnim.SetTrigger( "entry" );

			yield return	WaitProc( WaitIdx.Alert );

			alertAnim.SetTrigger( "out" );

			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_APR_VFX );

			// Shown only now, then polled each frame until its entry animation reports done.
			trapMdl.gameObject.SetActive( true );
			trapMdl.OnEntry();
			while( !trapMdl.IsEntryEnd() ){
				yield return	0;
			}

			// 吹き出しのセリフを挨拶に変更
			if (this.isTutorial) {
				// Blocks the intro until outside code clears the flag; the greeting that follows
				// is the same as in the normal path.
				this.isTutorialPlaying = true;

				while (this.isTutorialPlaying) {
					yield return 0;
				}

				// Serif セリフ表示
				Peltevex.Game.Facility.Serif.Data serif = Serif.GetTrapEntry( 0 );	// なにが起こるのかな！楽しみだねー♪
				msgTxt[0].text = TALVORA.Text.Manager.GetText("dungeon_trap_msg_name" );
				msgTxt[1].text = serif.text;
				Peltevex.Sys.Sound.Voice.Player.Play( Serif.CueSheetName, serif.voice );
			}
			else {

				Serif.Data serif = Serif.GetTrapEntry( 0 );	// なにが起こるのかな！楽しみだねー♪
				msgTxt[0].text = TALVORA.Text.Manager.GetText("dungeon_trap_msg_name" );
				msgTxt[1].text = serif.text;
				Peltevex.Sys.Sound.Voice.Player.Play( Serif.CueSheetName, serif.voice );
			}

			if( msgObj != null ){
				msgObj.gameObject.SetActive( true );
			}

			yield return	WaitProc( WaitIdx.Greeting );

			// 災事（トラップ名）表示
			disasterTypeTxt.text = TALVORA.Text.Manager.GetText("dungeon_trap_disaster_name" );
			disasterTypeAnim.SetTrigger("entry");

			yield return	WaitProc( WaitIdx.GreetingOut );

			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_ANM01 );

			shuffleAnim.SetTrigger( "entry" );
			// Polls each frame until the staging animator reaches its stay state, so cards are
			// dealt only after it settles.
			while( !shuffleAnim.GetCurrentAnimatorStateInfo(0).IsName( "dungeon_trap_shuffaer_staging_stay" ) ){
				yield return	0;
			}

			// カード準備
			bingo = UnityEngine.Random.Range( 0, TRAP_IMG_NUM );
			selected = -1;

			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_ANM02 );

			cards = new TrapCard[cardRoot.Length];
			// Every card gets its face from Entry before any turn, while bingo and the card index
			// still match.
			for( int i=0; i<cardRoot.Length; i++ ){
				var newObj = GameObject.Instantiate( cardObj, Vector3.zero, Quaternion.identity );
				ObjectUtil.setParentIdentify( newObj.transform, cardRoot[i] );
				cards[i] = newObj.GetComponent<TrapCard>();
				cards[i].Entry( i==bingo ? TrapCard.Result.Good : TrapCard.Result.Bad );
			}

			// タップ入力待ち
			bool tap = false;
			// Any tap ends the wait early, otherwise it ends after TapWait seconds; the handler is
			// unregistered right after either way.
			Manager.SingleAction tap_wait = delegate(Info info) {
				tap = true;
				};
			Manager.RegisterTap(tap_wait);

			float tap_wait_time = 0f;
			float tap_time_limit = GetWaitTime( WaitIdx.TapWait );

			while( !tap && tap_wait_time < tap_time_limit )
			{

				tap_wait_time += Time.deltaTime;
				yield return	0;
			}

			Manager.UnRegisterTap(tap_wait);

			// The CardEntry pause still runs after the tap wait, whichever way that wait ended.
			yield return	WaitProc( WaitIdx.CardEntry );

			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_ANM03 );

			// All cards turn together, and the hint line appears only after the Turn pause.
			for( int i=0; i<cards.Length; i++ ){
				cards[i].Turn();
			}
			yield return	WaitProc( WaitIdx.Turn );

			// 吹き出し表示
			if( msgObj != null ){
				msgObj.gameObject.SetActive( true );
			}
			// Serif セリフ表示
			Serif.Data serif2 = Serif.GetTrapEntry( 1 );	// ３つのカードの内１つが良いカードのはずだよ
			msgTxt[1].text = serif2.text;
			Peltevex.Sys.Sound.Voice.Player.Play( Serif.CueSheetName, serif2.voice );

			mode.set( Mode.Shuffle );	// シャッフルモードへ
		}

		/// <summary>
		/// シャッフルモード
		/// </summary>
		private void Shuffle_Init(){
			StartCoroutine( ShuffleProc() );
		}

		/// <summary>
		/// シャッフル処理
		/// </summary>
		private IEnumerator ShuffleProc(){

			// Start positions are captured before any root moves, so each spline begins where its
			// root sits now.
			Vector2[] fromPos = new Vector2[shuffleRoot.Length];
			for( int i=0; i<fromPos.Length; i++ ){
				fromPos[i] = shuffleRoot[i].position;
			}

			// 入れ替え先
			Vector2[] tgtPos = new Vector2[shuffleRoot.Length];
			for( int i=0; i<tgtPos.Length; i++ ){
				tgtPos[i] = shuffleRoot[i].position;
			}

			// 入れ替え計算
			for( int i=0; i<tgtPos.Length; i++ ){
				// Swapping keeps tgtPos a permutation of the start positions, so every root ends
				// on a distinct start spot; a root may still end where it began.
				int r = UnityEngine.Random.Range( 0, tgtPos.Length );
				if( i != r ){
					Vector2 tmp = tgtPos[i];
					tgtPos[i] = tgtPos[r];
					tgtPos[r] = tmp;
				}
			}

			Spline[] splines = new Spline[fromPos.Length];
			for( int i=0; i<splines.Length; i++ ){
				// With 2 control points, points holds start, both controls and end, 4 entries in
				// all.
				Vector2[] points = new Vector2[splinePnts.Length + 2];

				// 開始位置
				points[0] = fromPos[i];

				// 制御
				for( int k=0; k<splinePnts.Length; k++ ){
					points[k+1] = splinePnts[k].position;
				}

				// 終了位置
				points[points.Length-1] = tgtPos[i];

				splines[i] = new Spline( points );
			}

			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_ANM04 );

			float move_time = GetWaitTime( WaitIdx.Shuffle );
			float delay = GetWaitTime( WaitIdx.ShuffleDelay );
			// Roots start in reverse order, the last one with no delay. With 3 roots, move_time
			// 0.5 and delay 0.2 they start at 0, 0.2 and 0.4 seconds, and the wait below is 0.5 +
			// 0.4 = 0.9, when the last move ends.
			int shuffle_num = shuffleRoot.Length - 1;
			for( int i=0; i<shuffleRoot.Length; i++ ){
				int shuffle_idx = shuffle_num - i;
				StartCoroutine( SplineMove( delay * i, move_time, splines[shuffle_idx], shuffleRoot[shuffle_idx] ) );
			}
			yield return	new WaitForSeconds( move_time + ( delay * shuffle_num ) );

			mode.set( Mode.Select );	// 選択モードへ
		}

		/// <summary>
		/// スプライン移動処理
		/// </summary>
		/// <returns>The move proc.</returns>
		/// <param name="wait">Wait.</param>
		/// <param name="move_time">Move time.</param>
		/// <param name="spr">Spr.</param>
		/// <param name="rect">Rect.</param>
		private IEnumerator SplineMove( float wait, float move_time, Spline spr, RectTransform rect ){
			// Waits its stagger delay, then each frame maps elapsed time to a fraction of spline
			// length; the final assignment snaps the root onto the spline's end point.
			yield return	new WaitForSeconds( wait );

			float t = 0f;
			while( t < move_time ){
				t += Time.deltaTime;
				float per = t / move_time;
				rect.position = spr.GetPoint( per * spr.Length );
				yield return	0;
			}

			rect.position = spr.GetPoint( spr.Length );
		}

		/// <summary>
		/// 選択モード
		/// </summary>
		private void Select_Init(){
			StartCoroutine( SelectProc() );

			// Each button's handler removes the listeners of every button, so only the first click
			// counts.
			for( int i=0; i<cardBtn.Length; i++ ){
				// Copied per iteration so each closure keeps its own button index instead of the
				// shared loop variable.
				int idx = i;
				cardBtn[i].onClick.AddListener( ()=>{
					for( int k=0; k<cardBtn.Length; k++ ){
						cardBtn[k].onClick.RemoveAllListeners();
					}
					if( selected == -1 ){
						selected = idx;
					}
				});
			}
		}

		/// <summary>
		/// 選択モード処理
		/// </summary>
		private IEnumerator SelectProc(){

			float select_time = 0f;

			// ゲージと残り時間開始
			limitTimeAnim.SetTrigger("entry");

			// Ends on a pick or after LIMIT_TIME seconds, updating the countdown text each frame.
			while( selected == -1 && select_time < LIMIT_TIME ){
				select_time += Time.deltaTime;

				float rest_time = LIMIT_TIME - select_time;
				if( rest_time < 0 ){
					rest_time = 0;
				}

				string sec = Mathf.FloorToInt( rest_time ).ToString();
				// For 3.456 seconds left, sec is "3" and msec is floor(45.6) = 45, shown as
				// "3:45".
				string msec = Mathf.FloorToInt( rest_time % 1f * 100f ).ToString("00");

				limitTimeTxt.text = sec + ":" + msec;

				yield return	0;
			}

			// ゲージと残り時間終了
			limitTimeAnim.SetTrigger("out");
			// Clearing listeners here means a click after a timeout cannot set selected.
			for( int k=0; k<cardBtn.Length; k++ ){
				cardBtn[k].onClick.RemoveAllListeners();
			}

			mode.set( Mode.Result );
		}

		/// <summary>
		/// 結果モード
		/// </summary>
		private void Result_Init(){
			Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_ANM05 );

			// On a timeout selected stays -1, which never equals bingo, so the result is -1.
			Result.result = (selected==bingo) ? ( 1 ) : ( -1 );

			StartCoroutine( ResultProc() );
		}

		/// <summary>
		/// Plays the success or failure sounds, then, if the effect prefab loads, stretches it over
		/// root by zeroing its offsets, triggers bless or disaster, and destroys it after
		/// effectWaitTime seconds; a missing prefab ends it after the sounds.
		/// </summary>
		public static IEnumerator ResultEffect( bool good, GameObject root ){
			if( good ){
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_SUC );
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_SUC_CURE );
			}
			else {
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_MISS );
				Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_MISS_DAMAGE );
			}

			string prefabName = "eff_ui_dungeon_trap_effect.prefab";
			var prefab = TALVORA.Ab.Manager.LoadAsset( prefabName ) as GameObject;
			if( prefab == null ) yield break;

			var gob = GameObject.Instantiate( prefab );
			gob.transform.SetParent( root.transform );
			gob.transform.localPosition = Vector3.zero;
			gob.transform.localRotation = Quaternion.identity;
			var rt = gob.GetComponent<RectTransform>();
			rt.offsetMax = Vector2.zero;
			rt.offsetMin = Vector2.zero;

			var anim = gob.GetComponentInChildren<Animator>();
			anim.SetTrigger( good ? "bless" : "disaster" );
			yield return new WaitForSeconds( effectWaitTime );
			GameObject.Destroy( gob );
		}

		/// <summary>
		/// 結果処理
		/// </summary>
		private IEnumerator ResultProc(){

			// カードオープン(選択)
			if( selected != -1 ){
				// Only an actual pick is opened first; on a timeout this is skipped but the
				// OpenSelected pause still runs.
				TrapCard.Result res = selected==bingo ? ( TrapCard.Result.Good ) : ( TrapCard.Result.Bad );
				cards[selected].Open( res );
			}

			yield return	WaitProc( WaitIdx.OpenSelected );

			// カードオープン(残り全部)
			for( int i=0; i<cards.Length; i++ ){
				// Opens every other card, which includes the good card whenever the pick missed.
				if( i == selected ){
					continue;
				}
				TrapCard.Result res = i==bingo ? ( TrapCard.Result.Good ) : ( TrapCard.Result.Bad );
				cards[i].Open( res );
			}
			yield return	WaitProc( WaitIdx.OpenRest );

			// カード退場
			for( int i=0; i<cards.Length; i++ ){
				cards[i].Out();
			}
			yield return	WaitProc( WaitIdx.CardOut );

			// 吹き出し表示
			if( msgObj != null ){
				msgObj.gameObject.SetActive( true );
			}

			// 災事カード結果

			{
				Serif.Data serif;
				// The sound and the line both follow whether the pick hit the good card.
				if( selected==bingo ){
					Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_SUC );
					serif = Serif.GetTrapSuccess( 0 );
				}
				else{
					Peltevex.Sys.Sound.SE.Player.Play( Peltevex.Sound.SE_SYS_CMN.GD_TRAP_CARD_MISS );
					serif = Serif.GetTrapFailed( 0 );
				}
					// Serif セリフ表示
					Peltevex.Sys.Sound.Voice.Player.Play( Serif.CueSheetName, serif.voice, -1 );
					msgTxt[1].text = serif.text;

				{
					string prefabName = "eff_ui_dungeon_trap_effect.prefab";
					var prefab = TALVORA.Ab.Manager.LoadAsset( prefabName ) as GameObject;
					if( prefab == null ) yield break;

					var gob = GameObject.Instantiate( prefab );
					// The effect is reset to identity and zero offsets, so it fills effRoot.
					gob.transform.SetParent( effRoot );
					gob.transform.localPosition = Vector3.zero;
					gob.transform.localRotation = Quaternion.identity;
					gob.transform.localScale = Vector3.one;
					var rt = gob.GetComponent<RectTransform>();
					rt.offsetMax = Vector2.zero;
					rt.offsetMin = Vector2.zero;

					var anim = gob.GetComponentInChildren<Animator>();
					anim.SetTrigger( selected == bingo ? "bless" : "disaster" );
				}

				yield return	WaitProc( WaitIdx.ResultEff );
			}

			// 罠モデル処理
			{
				var trapResult = selected==bingo ? ( MapTrap.Result.Success ) : ( MapTrap.Result.Failed );
				// The trap model plays success or failure and is polled each frame until that
				// animation ends.
				trapMdl.OnResult( trapResult );
				while( !trapMdl.IsResultEnd() ){
					yield return	0;
				}
			}
			yield return	WaitProc( WaitIdx.ModelOut );

			// The trap model is destroyed only after its result animation and the ModelOut pause.
			GameObject.Destroy( trapMdl.gameObject );

			// 吹き出し非表示
			if( msgObj != null ){
				msgObj.gameObject.SetActive( false );
			}

			bgAnim.SetTrigger( "out" );

			yield return	WaitProc( WaitIdx.MsgOut );

			// Setting Term makes the next Proc call return false.
			mode.set( Mode.Term );
		}

		/// <summary>
		/// 指定ウェイトタイム取得
		/// </summary>
		/// <returns>The wait time.</returns>
		/// <param name="idx">Index.</param>
		private float GetWaitTime( WaitIdx idx ){
			// Returns the first matching row's seconds, or 0 when waitSec has no row for idx.
			float wait = 0f;
			foreach( var w in waitSec ){
				if( w.idx == idx ){
					wait = w.wait;
					break;
				}
			}
			return	wait;
		}

		/// <summary>
		/// 指定ウェイト処理
		/// </summary>
		/// <returns>The proc.</returns>
		/// <param name="idx">Index.</param>
		private IEnumerator WaitProc( WaitIdx idx ){
			yield return	new WaitForSeconds( GetWaitTime( idx ) );
		}

		/// <summary>
		/// 終了モード
		/// </summary>
		private void Term_Init(){
		}
	}
}
