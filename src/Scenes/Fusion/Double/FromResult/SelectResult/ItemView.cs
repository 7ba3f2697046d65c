/*
 * Shows one candidate pair of fusion ingredients as a selectable row, and declares the Model and
 * Scene that host it. Setup stores the fusion manager and calls Refresh, which looks up both
 * creatures, rebuilds their icon buttons, greys the row when the pair cannot be fused, and then
 * syncs the toggle label. The isSetup and toggleFlag fields keep those internal toggle updates
 * from reaching onClick. Refresh(from, to) later swaps a single ingredient in place. Scene
 * forwards each lifecycle call to its control, copies the incoming argument into the model and
 * routes results from added scenes.
 */
using System;
using Peltevex.Http.Devil;
using Peltevex.Game.Devil;
using Peltevex.Sys.Scene;
using Pair = Peltevex.Game.Fusion.Manager.Pair;

namespace Peltevex.Scenes.Fusion.Double.FromResult.SelectResult
{
	public class ItemView : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Called by Selected with this row's pair and the new toggle state, but not while isSetup
		/// is set or right after ToggleOff.
		/// </summary>
		public Action<Pair, bool> onClick;
		/// <summary>
		/// Receives id, the ingredient kind (pair.a or pair.b), the clicked creature's uniq and its
		/// partner's uniq.
		/// </summary>
		public Action<int, int, long, long> onClickIngredient;
		/// <summary>
		/// Receives the pressed creature's uniq and the list built by OnLongPress.
		/// </summary>
		public Action<long, SCDevil[]> onLongPress;

		public const int NUM = 6;
		/// <summary>
		/// Passed as the first argument of onClickIngredient.
		/// </summary>
		[UnityEngine.HideInInspector]	public int id;
		[UnityEngine.SerializeField]	UnityEngine.Animator anim;
		[UnityEngine.SerializeField]	UnityEngine.UI.Toggle tglClick;
		[UnityEngine.SerializeField]	UnityEngine.UI.Text btnTxt;
		/// <summary>
		/// Each of these three arrays uses index 0 for ingredient A and index 1 for ingredient B.
		/// </summary>
		[UnityEngine.SerializeField]	UnityEngine.Transform[] ingredientRoot;
		[UnityEngine.SerializeField]	UnityEngine.Transform[] changeBtnRoot;
		[UnityEngine.SerializeField]	UnityEngine.UI.Button[] changeBtn;
		[UnityEngine.SerializeField]	UnityEngine.Material greyMat;
		[UnityEngine.SerializeField]	UnityEngine.Material normMat;
		
		private IconSBtnView btnA;
		private IconSBtnView btnB;
		public bool IsSelected { get { return tglClick.isOn; } }
		public Pair Pair { get{ return pair; } }
		
		private Pair pair;
		private SCDevil devilA;
		private SCDevil devilB;
		private Peltevex.Game.Fusion.Manager fusionMng;
		/// <summary>
		/// Set by ToggleOff so that the next Selected call skips onClick; that call clears it
		/// again.
		/// </summary>
		private bool toggleFlag = false;
		/// <summary>
		/// Stays true from Setup or Restart until Refresh finishes, so the Selected call made
		/// inside Refresh does not fire onClick.
		/// </summary>
		private bool isSetup = false;

		public void Initialize( UnityEngine.UI.ToggleGroup group )
		{
			tglClick.onValueChanged.AddListener( Selected );
			tglClick.group = group;
		}

		/// <summary>
		/// Returns true only when this row has a pair whose uniqA and uniqB both match; a row that
		/// was never set up returns false.
		/// </summary>
		public bool CheckCurrentToggle( Pair currentPair )
		{
			bool result = false;
			if( pair != null && pair.uniqA == currentPair.uniqA && pair.uniqB == currentPair.uniqB ){
				result = true;
			}
			return result;
		}

		public void ToggleOff()
		{
			toggleFlag = true;
			tglClick.isOn = false;
		}

		/// <summary>
		/// ToggleOn clears toggleFlag, so this change is reported through onClick unless isSetup is
		/// set.
		/// </summary>
		public void ToggleOn()
		{
			toggleFlag = false;
			tglClick.isOn = true;
		}

		/// <summary>
		/// Must run before either Refresh overload, because both read fusionMng.
		/// </summary>
		public void Setup( Pair _pair, UnityEngine.UI.ToggleGroup grp, Peltevex.Game.Fusion.Manager fmng )
		{
			fusionMng = fmng;

			isSetup = true;
			Refresh( _pair );
		}

		public void Restart()
		{
			//1回もセットアップされていなかったら終了
			if( pair == null ) return;
			//アニメーション再開
			anim.SetTrigger( "entry" );
			//ペアボタンを元に戻す
			if( btnA != null ) btnA.Restart();
			if( btnB != null ) btnB.Restart();
			//一度削除したものを再作成
			isSetup = true;
			// Rebuilds the row from the same pair; isSetup keeps the Selected call inside Refresh
			// from firing onClick.
			Refresh( pair );
		}

		public void Selected( bool flag )
		{
			//ボタンテキストの変更
			if( flag ){
				btnTxt.text = TALVORA.Text.Manager.GetText( "fusion_pair_selected" );
			}else{
				btnTxt.text = TALVORA.Text.Manager.GetText( "fusion_pair_select" );
			}
			
			if( onClick != null ){
				// A suppressed call still clears toggleFlag, so a single suppression is used up
				// here.
				if( toggleFlag || isSetup ){
					toggleFlag = false;
				}else{
					onClick( pair, flag );
				}
			}
		}
		
		/// <summary>
		/// Reads the pair field, which Refresh has already assigned.
		/// </summary>
		void SetupDevilButtons( Pair _pair )
		{
			//削除
			if( btnA != null ){
				Destroy( btnA.gameObject );
				// The old buttons are destroyed, and their swap roots and listeners reset, so a
				// disabled state from the previous pair does not carry over.
				changeBtn[0].onClick.RemoveAllListeners();
				changeBtnRoot[0].gameObject.SetActive( true );
			}
			if( btnB != null ){
				Destroy( btnB.gameObject );
				changeBtn[1].onClick.RemoveAllListeners();
				changeBtnRoot[1].gameObject.SetActive( true );
			}
			
			// 作成
			btnA = IconSBtnView.Create( devilA, ingredientRoot[0], IconSBtnView.ViewType.Grade );
			btnB = IconSBtnView.Create( devilB, ingredientRoot[1], IconSBtnView.ViewType.Grade );
			
			// 融合画面では必ずクリックを有効とする。（そうしないとデーモン選択が出来ないため）
			btnA.onClick = ( dv ) => OnClickIngredientA();
			btnA.onLongPress = OnLongPress;
			btnB.onClick = ( dv ) => OnClickIngredientB();
			btnB.onLongPress = OnLongPress;
			
			// 交換ボタンの制定
			// 素材の種類毎にデーモンの有無をチェック
			SCDevil[] listA = fusionMng.GetStockDevil( pair.a, 0L );
			SCDevil[] listB = fusionMng.GetStockDevil( pair.b, devilA.uniq );
			// With the same kind on both sides, swapping needs at least 3 in stock. For example, 2
			// in stock disables both swap buttons and both icon clicks. With different kinds, each
			// side needs at least 2.
			if( pair.a == pair.b ){
				if( listA.Length < 3 ){
					changeBtnRoot[0].gameObject.SetActive( false );
					changeBtnRoot[1].gameObject.SetActive( false );
					btnA.onClick = null;
					btnB.onClick = null;
				}
			}else{
				if( listA.Length < 2 ){
					changeBtnRoot[0].gameObject.SetActive( false );
					btnA.onClick = null;
				}
				if( listB.Length < 2 ){
					changeBtnRoot[1].gameObject.SetActive( false );
					btnB.onClick = null;
				}
			}
			
			//交換ボタンが使用可能ならボタンを制定
			if( btnA.onClick != null ){
				changeBtn[0].onClick.RemoveAllListeners();
				changeBtn[0].onClick.AddListener( OnClickIngredientA );
			}
			if( btnB.onClick != null ){
				changeBtn[1].onClick.RemoveAllListeners();
				changeBtn[1].onClick.AddListener( OnClickIngredientB );
			}
			
			//それぞれのデビルにパーティーや予備役のマークつけ
			if( fusionMng.isInParty( pair.uniqA ) ) btnA.SetParty( false, false );
			if( fusionMng.isInParty( pair.uniqB ) ) btnB.SetParty( false, false );
			if( fusionMng.isArcheBasic(pair.uniqA) ) btnA.EnableValueIcon();
			if( fusionMng.isArcheBasic(pair.uniqB) ) btnB.EnableValueIcon();
			
			//一時専用ルールの場合は選択不可制定
			if( fusionMng.isGateDungeon( pair.uniqA ) ){
				btnA.SetDungeon();
			}else if( fusionMng.isHelper(pair.uniqA) ){
				btnA.SetHelper();
			}else if( fusionMng.isDefence(pair.uniqA) ){
				btnA.SetDefence();
			}
			if( fusionMng.isGateDungeon( pair.uniqB ) ){
				btnB.SetDungeon();
			}else if( fusionMng.isHelper(pair.uniqB) ){
				btnB.SetHelper();
			}else if( fusionMng.isDefence(pair.uniqB) ){
				btnB.SetDefence();
			}
		}

		public void Refresh( Pair _pair )
		{
			pair = _pair;
			devilA = fusionMng.GetStockDevilUniq( pair.uniqA );
			devilB = fusionMng.GetStockDevilUniq( pair.uniqB );
			
			//デーモンボタン制定
			SetupDevilButtons( pair );
			
			//足りない場合はグレーアウト表示とその他ボタンを無効化
			int need = fusionMng.getMagnetite( devilA, devilB );
			int own = fusionMng.getMagnetiteOwn();
			//マグネタイト不足か守りデーモンはグレーアウト
			if( own < need || devilA.is_lck || devilB.is_lck || 
			    fusionMng.isHelper(devilA.uniq) || fusionMng.isHelper(devilB.uniq) ||
			    fusionMng.isGateDungeon(devilA.uniq) || fusionMng.isGateDungeon(devilB.uniq) ||
			    fusionMng.ArcheRuleInvalid( devilA.uniq, devilB.uniq )
			) {
				tglClick.image.material = greyMat;
			}else{
				tglClick.image.material = normMat;
			}
			
			//無効にするデーモン判定
			if(btnA.Devil.is_lck || fusionMng.isHelper(devilA.uniq) || fusionMng.isGateDungeon(devilA.uniq) || fusionMng.isDefence(devilA.uniq) ) btnA.SetValid(false);
			if(btnB.Devil.is_lck || fusionMng.isHelper(devilB.uniq) || fusionMng.isGateDungeon(devilB.uniq) || fusionMng.isDefence(devilB.uniq) ) btnB.SetValid(false);
			
			//トグルスイッチのセットが終わったら開始
			Selected(tglClick.isOn);
			isSetup = false;
			//アニメーション開始
			anim.SetTrigger("entry");
			//アルファマスク開始
			gameObject.GetComponent<TALVORA.uGUI.AlphaMaskItem>().Apply();
		}
		
		//対象デーモンのUNIQのみを置き換える
		public void Refresh(long from, long to)
		{
			// Swaps one ingredient: only its icon button is rebuilt, while the toggle material and
			// the swap-button availability stay as the last full Refresh left them.
			if(from == to) return;
			//置き換えデーモンの取得
			SCDevil to_devil = fusionMng.GetStockDevilUniq(to);
			// Each shown creature is looked up by the id currently held in the pair.
			devilA = fusionMng.GetStockDevilUniq( pair.uniqA );
			devilB = fusionMng.GetStockDevilUniq( pair.uniqB );

			//対象が素材Aか素材Bかを判定して、置き換え
			if( pair.uniqA == from ){
				pair.uniqA = to;
				devilA = to_devil;
				
				//デーモン素材A素材ビュー再作成
				Destroy(btnA.gameObject);
				btnA = IconSBtnView.Create( devilA, ingredientRoot[0], IconSBtnView.ViewType.Grade);
				btnA.onClick = (_dv) => OnClickIngredientA();
				btnA.onLongPress = OnLongPress;
				if( fusionMng.isInParty( to ) ){
					btnA.SetParty( false, false );
				}
				if( fusionMng.isArcheBasic(to) ){
					btnA.EnableValueIcon();
				}
				if( fusionMng.isLock( to ) ){
					btnA.DispLock( true );
					btnA.SetValid( false );
				}else{
					btnA.DispLock( false );
				}
				// Here the marks are checked in the order dungeon, defence, helper, and each one
				// also disables the button.
				if( fusionMng.isGateDungeon( to ) ){
					btnA.SetDungeon();
					btnA.SetValid( false );
				}else if(fusionMng.isDefence(to)){
					btnA.SetDefence();
					btnA.SetValid(false);
				}else if(fusionMng.isHelper(to)){
					btnA.SetHelper();
					btnA.SetValid(false);
				}
			}else if(pair.uniqB == from){
				pair.uniqB = to;
				devilB = to_devil;
				
				//デーモン素材B素材ビュー再作成
				Destroy(btnB.gameObject);
				btnB = IconSBtnView.Create( devilB, ingredientRoot[1], IconSBtnView.ViewType.Grade);
				btnB.onClick = (_dv) => OnClickIngredientB();
				btnB.onLongPress = OnLongPress;
				if( fusionMng.isInParty( to ) ){
					btnB.SetParty( false, false );
				}
				if( fusionMng.isArcheBasic(to) ){
					btnB.EnableValueIcon();
				}
				if( fusionMng.isLock( to ) ){
					btnB.DispLock( true );
					btnB.SetValid( false );
				}else{
					btnB.DispLock( false );
				}
				if( fusionMng.isGateDungeon( to ) ){
					btnB.SetDungeon();
					btnB.SetValid( false );
				}else if(fusionMng.isDefence(to)){
					btnB.SetDefence();
					btnB.SetValid(false);
				}else if(fusionMng.isHelper(to)){
					btnB.SetHelper();
					btnB.SetValid(false);
				}
			}
			
			//ペア情報の置き換え
			pair.uniqA = devilA.uniq;
			pair.uniqB = devilB.uniq;
		}
		
		void OnClick()
		{
		}
		
		/// <summary>
		/// Also attached to swap button 0, so the icon and the swap button raise the same callback.
		/// </summary>
		private void OnClickIngredientA()
		{
			onClickIngredient( id, pair.a, devilA.uniq, devilB.uniq );
		}
		
		private void OnClickIngredientB()
		{
			onClickIngredient( id, pair.b, devilB.uniq, devilA.uniq );
		}
		
		/// <summary>
		/// The devil argument only supplies the uniq passed on. The list length is lenA + lenB + 2.
		/// For example, with 3 and 2 in stock, the list holds 7 items: A stock at indexes 2 to 4
		/// and B stock at indexes 5 to 6.
		/// </summary>
		private void OnLongPress( SCDevil devil )
		{
			// プレゼンターに渡せるように、モーダル画面（デーモン選択）の為のデーモンリストを作成する。
			// リストの順は、融合対象となる素材リストを表示してから、
			// 融合対象外のデーモンぽっけ情報の順番に作る。
			
			// (1)素材Aと素材Bが表示されている同種のデーモンリスト
			SCDevil[] stockDevilListA = fusionMng.GetStockDevil(devilA.id, devilA.uniq);
			SCDevil[] stockDevilListB = fusionMng.GetStockDevil(devilB.id, devilB.uniq);
			
			// (2)現在画面で選択された素材以外のデーモンリスト	
			SCDevil[] stockDevilList = new SCDevil[stockDevilListA.Length + stockDevilListB.Length + 2];
			//　(1-1)素材Aと素材Bのデーモンを、素材A、素材Bの順番に入れる。
			stockDevilList[0] = devilA;
			stockDevilList[1] = devilB;
			//　(1-2)素材A、素材Bで表示されているデーモンを除くデーモンをリストに入れる。
			
			for(int i = 0 ; i < stockDevilListA.Length; i++) {
				stockDevilList[i + 2] = stockDevilListA[i];
			}
			for(int i = 0 ; i < stockDevilListB.Length; i++) {
				int index = i + 2 + stockDevilListA.Length;
				stockDevilList[index] = stockDevilListB[i];
			}
			
			onLongPress( devil.uniq, stockDevilList );
		}
		
		void Awake ()
		{
		}
		
		void Start ()
		{
		}
	
		void Update ()
		{
		}
		
		void OnDestroy()
		{
		}
	}
	
	public class Model
	{
		/// <summary>
		/// Set from the DevilSimple scene's result.
		/// </summary>
		public SCDevil updateDevil;		//詳細から交換できるデーモン
		/// <summary>
		/// Filled by ReceiveArgument.
		/// </summary>
		public int resultDevil;			//完成図鑑に進んだデーモン
		
		public Peltevex.Game.Fusion.Manager FusionManager{ get; set; }	//Managerは入れっぱなし
	}
	
	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;
		private Result result_;
		/// <summary>
		/// Holds the id of the last scene added through OnAddScene, and is handed to the control
		/// when the scene starts and ends.
		/// </summary>
		private string add_scene = string.Empty;
		
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart( add_scene );
		}

		public override void OnStartControl()
		{
			// Back input is enabled only while the control is active.
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd( add_scene );
		}
		
		protected override void OnOverrideDestroyScene()
		{
			// Clears the UI group this scene's items are registered under.
			TALVORA.uGUI.Manager.ClearGroup( "fusion_double_select_result" );
		}
		
		public override void OnBackScene()
		{
			base.OnBackScene();
		}
		
		public void OnNextScene( string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null )
		{
			// A null or empty id returns to the previous scene with result_; any other id changes
			// to that scene.
			if( string.IsNullOrEmpty( sceneId ) ){
				Peltevex.Sys.Scene.Manager.Back( result_, null );
			}else{
				Peltevex.Sys.Scene.Manager.Change( sceneId, attr, null );
			}
		}
		
		public void OnAddScene( string sceneId, object arg = null )
		{
			add_scene = sceneId;
			Peltevex.Sys.Scene.Manager.Add( sceneId, arg, null );
		}
		
		//引数受け取り
		protected override void ReceiveArgument( string prevSceneId, object arg )
		{
			base.ReceiveArgument( prevSceneId, arg );
			// arg must be an Argument; any other type makes this cast throw.
			Argument argument		= (Argument)arg;
			model_.resultDevil		= argument.resultDevil;
			model_.FusionManager	= argument.fusionMng;
		}

		//加算シーンの結果受け取り関数
		#region "[Scene] 加算シーン関数"
		//融合デーモン変更結果
		private void ReceiveResult( string prevSceneId, string resultSceneId, Peltevex.Scenes.Fusion.Double.ChangeDevil.Result res )
		{
			// Passes the row id, the creature id and the replaced and new uniqs to the control,
			// which applies the swap.
			control_.ChangeDevil(res.itemId, res.devilId, res.from, res.to);
		}
	
		//加算シーンからの結果受け取り
		private void ReceiveResult( string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res )
		{
			model_.updateDevil = res.devil;
		}
		#endregion
	}
}
