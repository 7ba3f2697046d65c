/*
 * Runs the evolve screen: the user picks a base devil from a scrolling list, fills ingredient
 * slots (as many as the base's rarity) with same-rarity devils or item materials, and confirms.
 * Setup builds the filter button, renders the list and calls SetBase with the model's initial
 * base. SetBase, SetIngredientDevil and SetIngredientDevilItem change base_devil and ingr_devils;
 * SelectableCheck then recomputes each visible icon's state and the OK button material, and
 * ScreenInfoUpdate refreshes the guidance text. Results go to the controller through the public
 * delegates, and End then Restart keep the list's scroll position across leaving and re-entering.
 * In the tutorial, drama steps 2, 3 and 4 are chained through OnTutorialStart and OnTutorialEnd,
 * with tagged nodes as tap targets.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using TALVORA.uGUI;
using Peltevex.Game.Drama;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Devil;
using Peltevex.Scenes.Buildup.UI;

namespace Peltevex.Scenes.Evolve {

	/// <summary>
	/// 進化View.
	/// </summary>
	public class View : Peltevex.Utility.MVC.View {

		public Action								onClickFilter;
		/// <summary>
		/// Fired for long presses on list icons and ingredient slot icons, and for both a click and
		/// a long press on the base devil button.
		/// </summary>
		public Action<SCDevil>						onLongPressDevil;
		public Action<SCDevil>						onLongPressItem;
		public Action								onClickBack;
		/// <summary>
		/// Receives the base devil, the uniq ids of devil ingredients only (items excluded), and a
		/// map of item id to how many slots hold it; raised only from OnEvolveOK after every check
		/// passes.
		/// </summary>
		public Action<SCDevil, long[], Dictionary<int, int>>	onEvolveOk;
		/// <summary>
		/// Called with false when a base is being chosen and true when the current base is clicked
		/// to clear it; it fires before SetBase, so it fires even when SetBase refuses because of
		/// the animation state.
		/// </summary>
		public Action<bool>							onClickDevil;

		[SerializeField]
		private Animator            anim;               // アニメーター

		[SerializeField]
		private Button              okBtn;              // OKボタン

		[SerializeField]
		private TextWithRawImage    costTxt;            // 進化費用

		[SerializeField]
		private Material            normalMaterial;     // 通常時のマテリアル

		[SerializeField]
		private Material            disabledMaterial;   // 無効時のマテリアル

		[SerializeField]
		private Transform          content;            // 悪魔リスト

		[SerializeField]
		private RawImage            imgBaseDevil;       // 進化ベース悪魔画像

		[SerializeField]
		private Text                TxtBaseDevilRace;   // 進化ベース悪魔種族

		[SerializeField]
		private Text                TxtBaseDevilName;   // 進化ベース悪魔名

		[SerializeField]
		private Text                TxtBaseDevilLv;     // 進化ベース悪魔レベル

		[SerializeField]
		private Transform          rarityBaseRoot;     // 悪魔レアリティ表示.

		[SerializeField]
		private Button              base_devil_btn;     // 合成ベース悪魔ボタン

		[SerializeField]
		private LongPressEvent      base_devil_ev;      // 合成ベース悪魔長押し検知

		[SerializeField]
		private Text                TxtEvolutionDevilLv;// 進化後悪魔レベル

		[SerializeField]
		private Animator            devilAnim;          // 進化用悪魔アニメーター

		/// <summary>
		/// The length of this array fixes the number of ingredient slots, and Setup sizes
		/// ingr_devils to match; only the first base_devil.rarity slots are used.
		/// </summary>
		[SerializeField]
		private Transform[]        ingredientIconButtonRoot;// 素材悪魔アイコンボタン

		/// <summary>
		/// A null entry is an empty slot; slot i belongs under ingredientIconButtonRoot[i], and
		/// list icons show it as number i + 1 via SetMaterial.
		/// </summary>
		private IconSBtnView[]     ingr_devils;        // 素材悪魔アイコン

		[SerializeField]
		private Animator[]         rarityAnim;         // 進化後のレアリティアニメーター

		/// <summary>
		/// Index 0 is shown for a normal base and index 1 for an awakened one (is_awk); rarityAnim
		/// uses the same index.
		/// </summary>
		[SerializeField]
		private GameObject[]       evoRarityRoot;      // 進化後のレアリティ

		[SerializeField]
		private Transform			trsResourceMiniViewRoot;	// リソースビュールート

		/// <summary>
		/// The first base-rarity entries are shown as empty-slot markers and the rest are hidden.
		/// </summary>
		[SerializeField]
		private Transform[]        trsEmptyIcons;      // 星のとこの小さいアイコン

		[SerializeField]
		private Transform			filterRoot;			// フィルタールート


		/// <summary>
		/// Created on demand in ScreenInfoUpdate; Restart calls OnEntry on it when it exists.
		/// </summary>
		private ResourceView		resourceMiniView;	// リソースミニビュー

		private Peltevex.Game.SortFilter.Button viewFilter;      // フィルター


		[SerializeField]
		private Texture2D           textureDummy;       // 悪魔画像がない場合用

		/// <summary>
		/// Created on demand by ScreenInfoUpdate; InfoHide hides it and Restart shows it again.
		/// </summary>
		private Peltevex.Common.UI.InfoView          infoView;       // 画面下部の情報View
		private ButtonBack          btnBack;            // 戻るボタン


		/// <summary>
		/// Set in Create before Setup runs, because Setup reads isTutorial, Devils and
		/// InitialBaseDevil from it.
		/// </summary>
		private Model               model_;
		/// <summary>
		/// Null means no base is chosen; SetBase assigns it together with model_.base_devil.
		/// </summary>
		private Peltevex.Http.Devil.SCDevil          base_devil;
		/// <summary>
		/// A copy of the base with rarity raised by one and level reset to 1, used only for the
		/// post-evolution level label.
		/// </summary>
		private Peltevex.Http.Devil.SCDevil          evolution_devil;
		/// <summary>
		/// Closed and replaced each time a base is set or cleared from the list.
		/// </summary>
		private Peltevex.Game.InfoBarView		info_bar;

		[SerializeField]
		private ReuseScroll			rscr;		// 悪魔リスト

		public enum DramaType {
			Normal,
			Tutorial
		}

		/// <summary>
		/// Saved by End and put back by Restart so the list reopens at the same scroll offset.
		/// </summary>
		private Vector2 content_pos = Vector2.zero;

		/// <summary>
		/// A coroutine supplied by the controller; it reports its answer through the callback, and
		/// only a reply of 1 places the duplicate devil in the slot.
		/// </summary>
		public delegate IEnumerator OnSameDevilFunc( long uniq, int idx, Action<int> rep );
		public OnSameDevilFunc			onSameDevil;

		//	一覧表示部.
		public ReuseScroll			Rscr	{ get { return rscr; }}

		/// <summary>
		/// 悪魔アイテムの数を取得する.
		/// </summary>
		private Dictionary<int, int> GetDevilItems() {
			// Example: slots holding item id 7, item id 7 and item id 9 give {7: 2, 9: 1}; devil
			// ingredients are not counted.
			var dic = new Dictionary<int, int>();
			for( int i=0; i<ingr_devils.Length; i++) {
				if( ingr_devils[i] != null && ingr_devils[i].Devil.isItem ) {
					int id = ingr_devils[i].Devil.id;
					if( !dic.ContainsKey( id )) {
						dic.Add( id, 1 );
					} else {
						dic[ id ]++;
					}
				}
			}
			return dic;
		}


		public static View Create(Model model, SCDevil[] devils, string sortName, bool filter) {

			// The view is built from the prefab and the model is attached before Setup, which
			// needs it.
			View view	= Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Evolve/evolve_ui", null, "evolve");
			view.model_ = model;

			view.Setup(devils, sortName, filter);

			return view;
		}

		public void InfoHide(){
			if( infoView ) {
				infoView.gameObject.SetActive(false);
			}
		}


		public void End() {
			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}


		/// <summary>
		/// リスタートする。
		/// </summary>
		public void Restart(SCDevil[] devils) {

			// The offset saved in End is restored before the list is rebuilt.
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;

			// 再入場演出
			anim.SetTrigger("entry");

			// アイテムを作る
			devils	= CreateDevils(devils);

			// リストを作り直す
			if (base_devil != null) {
				// 土台選択時は進化素材が主人になる
				UpdateIngredientList(base_devil);
			} else if (needRefresh(devils)) {
				// Reached only with no base and when the uniq order differs from the icons already
				// shown; otherwise only the selectable states are recomputed.
				RefreshDevils(devils);
			} else {
				// 入場時に無効にしたものを有効化する
				SelectableCheck();
			}

			// ソート・フィルター処理
			viewFilter.OnEntry();

			// 画面下部の情報表示をもとに戻す
			if( infoView ) {
				infoView.gameObject.SetActive(true);
			}

			if(resourceMiniView != null) {
				resourceMiniView.OnEntry();
			}
		}


		/// <summary>
		/// ドラマのヘルプ開始時のフック.
		/// </summary>
		public void OnDramaStart(int idx, DramaType type) {
			switch( type ){
			case DramaType.Normal:
				OnNormaDramaStart( idx );
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart( idx );
				break;
			}
		}

		/// <summary>
		/// ドラマのヘルプ終了時のフック.
		/// </summary>
		public void OnDramaEnd(int idx, DramaType type) {
			switch( type ){
			case DramaType.Normal:
				OnNormaDramaEnd( idx );
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd( idx );
				break;
			}
		}

		/// <summary>
		/// 通常処理の開始.
		/// </summary>
		public void OnNormaDramaStart(int idx) {
		}

		/// <summary>
		/// 通常処理の終了.
		/// </summary>
		public void OnNormaDramaEnd(int idx) {
		}

		/// <summary>
		/// チュートリアル処理開始.
		/// </summary>
		public void OnTutorialDramaStart(int idx) {
			// Step 2 publishes the base rarity and the rarity after evolution for the narration
			// text; for example rarity 3 sets "3" and "4". It is reached after SetBase has
			// assigned model_.base_devil.
			if( idx == 2 ) {
				// ２：ナビにも進化前と進化後ランクが知りたい
				TALVORA.Text.Manager.SetSystemData(
					"evolve_before",
					model_.base_devil.rarity.ToString()
				);
				TALVORA.Text.Manager.SetSystemData(
					"evolve_after",
					(model_.base_devil.rarity + 1).ToString()
				);
			}
			else
			if( idx == 4 ) {
				// Step 4 tags the OK button and the second Image under the normal post-evolution
				// rarity root as tap targets; the OK tag is handled in InvokeDramaTap.
				okBtn.tag = "tutorial_tgt_node_3";
				Image[] imgs = evoRarityRoot[0].GetComponentsInChildren<Image>();
				if( 1 < imgs.Length ) {
					imgs[1].tag = "tutorial_tgt_node_2";
				}
			}
		}

		/// <summary>
		/// Routes tutorial taps. node_1 finds a visible item icon whose rarity equals the base's
		/// and simulates its click. node_3 ends the drama overlay and presses OK.
		/// </summary>
		public void InvokeDramaTap(int idx, string tag) {
			switch( tag ){
			case "tutorial_tgt_node_1":
				{
					IconSBtnView btn = null;
					if( this.model_.base_devil != null ) {
						//	お目当てのアイテム素材を見つける.
						btn = Array.Find( GetDevilIcons(), (t)=>{
							return t.Devil.isItem && t.Devil.rarity == this.model_.base_devil.rarity;
						} );
					}
					if( btn != null ) {
						//	動的なので押下するのは EvolveControler の仕事.
						btn.onClick(btn.Devil);
						//	空きの素材枠があるか.
						IconSBtnView[] devs = ingr_devils;
						// Array.Resize replaces the local reference with a new array of length
						// rarity, so only the slots in use are checked and ingr_devils is left
						// unchanged; for example 5 slots and rarity 2 checks slots 0 and 1.
						Array.Resize(ref devs, base_devil.rarity );
						if( !Array.Exists( devs, (T)=>{ return T == null; } )) {
							//	素材が揃ったのでタップ対象から外す.
							btn.tag = "Untagged";
						}
					}
				}
				break;
			case "tutorial_tgt_node_3":
				okBtn.tag = "Untagged";
				ViewOnDrama.End();
				// Invoking the button's listeners runs OnEvolveOK, so the tutorial goes through
				// the same checks as a real press.
				okBtn.onClick.Invoke();
				break;
			}
		}

		/// <summary>
		/// チュートリアル処理終了.
		/// </summary>
		public void OnTutorialDramaEnd(int idx) {
		}


		/// <summary>
		/// Order matters: ingr_devils must be allocated before SetBase, because SetBase clears
		/// every slot through SetIngredientDevil; the list render before that runs while
		/// ingr_devils is still null, which SelectableCheck and GetDevilItemRestNum tolerate.
		/// </summary>
		void Setup(SCDevil[] devils, string sortName, bool filter) {
			okBtn.onClick.AddListener(() => OnEvolveOK());
			
			viewFilter = Peltevex.Game.SortFilter.Button.Create(filterRoot, sortName, !model_.isTutorial);
			viewFilter.onClickFilter =	OnClickFilter;
			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
			
			okBtn.GetComponent<Image>().material = disabledMaterial;
			RefreshDevils(devils);

			// In the tutorial only the sort label is set; the sort and filter are not applied.
			if( model_.isTutorial ) {
				viewFilter.SetTxtSort( sortName );
			} else {
				ChangeSort( sortName, filter );
			}

			ingr_devils = new IconSBtnView[ingredientIconButtonRoot.Length];
			SetBase(model_.InitialBaseDevil);

			// 初期表示演出
			anim.SetTrigger("entry");
		}

		/// <summary>
		/// ソートとフィルタを変更します.
		/// </summary>
		public void ChangeSort(string sortName, bool filter){

			viewFilter.ChangeSort( sortName );
			viewFilter.EnableFilter(filter);

		}


		public void Reset(){
			SetBase(null);		
		}


		/// <summary>
		/// Builds the display order: items first, then the base and any ingredient devils missing
		/// from the input, then all non-item devils in their input order.
		/// </summary>
		SCDevil[] CreateDevils(SCDevil[] devils) {
			var tmp = new List<SCDevil>();
			// アイテムをリストの頭につける
			tmp.AddRange(devils.Where(dvl => dvl.isItem));

			// 素材悪魔もリストに
			// 素材になっている悪魔がサーバからのデータに存在しない場合、ここで追加
			if ((base_devil != null && Array.Exists(devils, T => T.uniq == base_devil.uniq) == false)) {
				tmp.Add(base_devil);
			}
			foreach (var ingr in ingr_devils) {
				// Item copies in slots carry uniq values made up in OnDevilItemClicked, so they
				// are also compared by id against what is already added, which keeps one entry per
				// item id.
				if (ingr != null && Array.Exists(devils, T => T.uniq == ingr.Devil.uniq) == false && 
					Array.Exists(tmp.ToArray(), T => ingr.Devil.isItem && T.id == ingr.Devil.id) == false) { 
					// アイテムの場合はidで比較する
					tmp.Add(ingr.Devil);
				}
			}

			// ベースアイテムとか、他の素材を入れてから
			tmp.AddRange(devils.Where(dvl => dvl.isItem == false));

			return tmp.ToArray();
		}

		// 一覧表示を生成する.
		void CreateLines(SCDevil[] devils) {

			rscr.Clear();

			// 表示データ種類を判定.
			Peltevex.Game.Devil.IconSBtnView.ViewType	viewType =
				(model_.SortIndex == Peltevex.Game.DevilList.Model.Sort.SkillPt) ?
					Peltevex.Game.Devil.IconSBtnView.ViewType.SkillPt : Peltevex.Game.Devil.IconSBtnView.ViewType.Lv;

			// Each list row holds eight icons; for example 17 devils give (17 + 7) / 8 = 3 rows.
			const int DEVIL_NUM_IN_LINE = 8;
			int line_num = (devils.Length + DEVIL_NUM_IN_LINE-1) / DEVIL_NUM_IN_LINE;
			// One callback serves both creating and reusing a row: the row shows devils from idx *
			// 8 onward, and SelectableCheck runs on that row's icons only. The closure keeps the
			// array passed to this call.
			rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) => {
				Peltevex.Scenes.Buildup.UI.LineView line = go.GetComponent<LineView>();
				IconSBtnView[] views = line.Setup( devils, idx * DEVIL_NUM_IN_LINE, 0L, null, viewType );
				line.onClick = OnDevilClicked;
				line.onLongPress = OnLongPressDevil;
				line.onClickItem = OnDevilItemClicked;
				line.onLongPressItem = OnLongPressItem;
				SelectableCheck(views);

				// チュートリアル中はベースと同じレアリティのアイテム素材を
				// タップ対象にする
				if( model_.isTutorial && idx == 0 && 1 < views.Length ) {
					IconSBtnView assistIcon = null;
					if( model_.base_devil != null ) {
						assistIcon = Array.Find( views, (T)=>{
							return T.Devil.isItem && T.Devil.rarity == model_.base_devil.rarity;
						});
					}
					if( assistIcon != null ) {
						assistIcon.tag = "tutorial_tgt_node_1";
					}
				}

			};
			rscr.Setup(line_num, 0);
		}

		public void RefreshDevils(SCDevil[] devils) {

			CreateLines( devils );
		}

		/// <summary>
		/// リストを作り直すのを、同じメンバーかで判断する
		/// </summary>
		bool needRefresh(SCDevil[] devils) {
			// Compares uniq sequences in order against the icons currently under content; any
			// difference in order or count asks for a rebuild.
			var show_devils	= GetDevilIcons();
			var a			= devils.Select( X => X.uniq ).ToArray();
			var b			= show_devils.Select( X => X.Devil.uniq ).ToArray();
			return !a.SequenceEqual(b);
		}

		void OnLongPressDevil(SCDevil devil) {
			if (onLongPressDevil != null) {
				onLongPressDevil(devil);
			}
		}

		void OnLongPressItem(SCDevil devil) {
			if (onLongPressItem != null) {
				onLongPressItem(devil);
			}
		}

		/// <summary>
		/// 進化に使う悪魔をセットする
		/// </summary>
		/// <param name="devil">セットする悪魔</param>
		/// <param name="onClick">ベースアイコンからセットされた場合のみtrue(アクションのブロック用)</param>
		bool SetBase(SCDevil devil, bool onClick=false) {
			// When called from a click, setting a base needs devilAnim in the wait state and
			// clearing needs the stay state; otherwise it returns false and changes nothing. Calls
			// made by code skip this guard.
			if (devil != null){
				if ( onClick){
					if (!devilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait")){
						return false;
					}
				}

				//	チュートリアルの場合は判定を反転させるので強制的にフェーズ変更.
				if( model_.isTutorial && model_.base_devil == null) {
					model_.base_devil = devil;
					UpdateIngredientList(devil);
					OnTutorialStart( 2 );
				} else {
					model_.base_devil = devil;
				}

				base_devil = devil;
				// The image, race and name come from master data looked up by id, while level,
				// rarity and awakening come from the owned devil.
				var dev = Peltevex.Common.Context.FindDevil( devil.id );

				// 画像フルパス
				ImageLoader.Request( imgBaseDevil, Static.GetImageFilePath( Static.Icon.DevilMedium, dev.img ), null );
				imgBaseDevil.GetComponent<IllustView>().Setup( dev );
				TxtBaseDevilRace.text = Peltevex.Common.Context.FindDevilRaceName( dev.race );
				TxtBaseDevilName.text = dev.name;

				int level = devil.lv;
				// The maximum level depends on rarity, so the label reads "level/max" for the
				// current rarity.
				int maxLv = Peltevex.Common.Context.GetDevilMaxLevel( devil.rarity );
				TxtBaseDevilLv.text = TALVORA.Text.Manager.GetText( "game_num_slash_max", level.ToString(), maxLv.ToString());

				// レアリティ
				Peltevex.Utility.ObjectUtil.destroyChildren( rarityBaseRoot );
				RarityView.Create( devil.rarity, devil.is_awk, rarityBaseRoot );

				// Any pending entry trigger is cleared before it is set again, and only from the
				// wait state.
				if (devilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_wait")){
					devilAnim.ResetTrigger("entry");
					devilAnim.SetTrigger("entry");
				}


			}
			else {
				if (onClick){
					if (!devilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")){
						return false;
					}
				}


				// 素材ガード削除.
				model_.base_devil = devil;
				// 通常処理.
				base_devil = null;
				imgBaseDevil.texture = textureDummy;
				TxtBaseDevilRace.text = string.Empty;
				TxtBaseDevilName.text = string.Empty;
				TxtBaseDevilLv.text = string.Empty;

				foreach (var trs in trsEmptyIcons) {
					trs.gameObject.SetActive(false);
				}

				// The back animation is triggered only from the stay state, mirroring the entry
				// trigger above.
				if (devilAnim.GetCurrentAnimatorStateInfo(0).IsName("buildup_devil_root_stay")){
					devilAnim.ResetTrigger("back");
					devilAnim.SetTrigger("back");
				}
			}

			// base悪魔ボタン登録
			base_devil_btn.onClick.RemoveAllListeners();
			base_devil_ev.onLongPress.RemoveAllListeners();
			if (devil == null) {
				base_devil_ev.enabled = false;
			}
			else {
				base_devil_ev.enabled = true;
				base_devil_btn.onClick.AddListener( () => {
					OnLongPressDevil( devil );
				} );
				base_devil_ev.isLongPressView = true;
				base_devil_ev.onLongPress.AddListener( () => {
					OnLongPressDevil( devil );
				} );
			}



			// 進化後の悪魔
			SCDevil evo = null;
			// Example: a base of rarity 3 at level 50 becomes an evolved copy of rarity 4 at level
			// 1, labelled "1/max" using the rarity-4 maximum.
			if (devil != null) {
				evo = new SCDevil();
				devil.copyTo(evo);

				evo.rarity++;		// レアリティを一つ上げて
				evo.lv = 1;			// レベルを戻す
			}
			evolution_devil = evo;

			// 進化後の悪魔のレベル
			if (evolution_devil != null) {
				int level = evolution_devil.lv;
				int maxLv = Peltevex.Common.Context.GetDevilMaxLevel( evolution_devil.rarity );
				TxtEvolutionDevilLv.text = TALVORA.Text.Manager.GetText( "game_num_slash_max", level.ToString(), maxLv.ToString());
			}
			else {
				TxtEvolutionDevilLv.text = string.Empty;
			}

			// 進化後レアリティ表示
			evoRarityRoot[0].SetActive( false );
			evoRarityRoot[1].SetActive( false );
			if (devil != null) {
				int idx		= devil.is_awk ? 1 : 0;
				evoRarityRoot[idx].SetActive( true );

				// Trigger names are indexed by the base rarity, covering 0 through 5, with index 0
				// empty.
				string[] arr = { string.Empty, "one", "two", "three", "four", "five" };
				rarityAnim[idx].SetTrigger( arr[ devil.rarity ] );
			}

			// clear所持素材アイコン
			for (int i = 0; i < ingredientIconButtonRoot.Length; i++) {
				SetIngredientDevil(null, i);
			}

			// 星ガ出ていなかったら空の星表示
			int ingredientIconAll = devil != null ? base_devil.rarity : 0;
			for( int i = 0; i < ingredientIconAll; i++ ) {
				trsEmptyIcons[i].gameObject.SetActive(true);
			}
			for( int i = ingredientIconAll; i < trsEmptyIcons.Length; i++ ) {
				trsEmptyIcons[i].gameObject.SetActive(false);
			}

			// 費用
			int cost = model_.isTutorial ? 0 : model_.Cost( base_devil );
			string s = string.Empty;
			Peltevex.Common.Context.ItemToLocalizeIconTag( model_.CostType(), out s );
			costTxt.SetTextRaw( s + cost.ToString());

			// OKボタンマテリアル
			bool evolutionablity = EvolveCheck();
			okBtn.GetComponent<Image>().material = ( evolutionablity ) ? normalMaterial : disabledMaterial;


			// リストを作り直す
			if (devil != null) {
				// 土台選択時は進化素材が主人になる
				UpdateIngredientList(devil);
			} else {
				RefreshDevils(model_.Devils);
			}
			// Runs after the rebuild so that base and slot markings are applied to the new icons.
			SelectableCheck();


			// 画面下部への案内文
			ScreenInfoUpdate();

			return true;
		}


		/// <summary>
		/// 進化に使う素材をセットする
		/// </summary>
		/// <param name="devil">セットする悪魔, nullで素材を破棄</param>
		/// <param name="idx">セットする位置</param>
		void SetIngredientDevil(SCDevil devil, int idx) {

			//	配置済みのものは撤去.
			RemoveIngredientIconView( idx );
			// RemoveIngredientIconView destroys the slot icon only when a matching list icon is
			// visible, so this covers the other case.
			if( ingr_devils != null && ingr_devils[idx] != null ) {
				GameObject.Destroy( ingr_devils[idx].gameObject );
				ingr_devils[idx] = null;
			}
			//	この時点で 配下には何もないはずだが一応クリア.
			IconSBtnView[] tmp = ingredientIconButtonRoot[idx].GetComponentsInChildren<IconSBtnView>();
			for( int i=0; i<tmp.Length; i++) {
				GameObject.Destroy( tmp[i].gameObject );
				tmp[i] = null;
			}

			// ベースが入っていない時は配置できません
			if(base_devil == null) {
				return;
			}

			if (devil != null) {
				var btn	=
					IconSBtnView.Create( devil, ingredientIconButtonRoot[idx] );
				ingr_devils[idx]	= btn;

				// Clicking a slot icon routes to OnDevilClicked with the visible list icon of the
				// same uniq (null if none is shown); since that uniq is in a slot, the click
				// removes it.
				ingr_devils[idx].onClick = (SCDevil dvl) => {
					var dives	= GetDevilIcons();
					var dvlIcon	= Array.Find( dives, T => T.Devil.uniq == devil.uniq );
					OnDevilClicked(devil, dvlIcon);
				};
				ingr_devils[idx].onLongPress = OnLongPressDevil;

			}
			SelectableCheck();


			// 画面下部への案内文
			ScreenInfoUpdate();
		}


		/// <summary>
		/// ベースを進化可能なアイテム素材を上に、同一悪魔を2番目、同じレアリティの悪魔をそれに続けて並べなおす
		/// </summary>
		void UpdateIngredientList(SCDevil devil) {

			var devils	=
				( from dvl in model_.Devils
					let tuple =
						(dvl.isItem && dvl.rarity == devil.rarity) ? new { dvl, order = 1000 } :
						dvl.uniq == devil.uniq           ? new { dvl, order =  100 } :
						dvl.rarity == devil.rarity       ? new { dvl, order =   10 }
															: null
					where tuple != null
					orderby tuple.order descending
					select tuple.dvl ).ToArray();

			RefreshDevils(devils);
		}


		/// <summary>
		/// Three cases: with no base the click sets it; clicking the base clears it; any other
		/// devil is added to or removed from a slot.
		/// </summary>
		void OnDevilClicked(SCDevil devil, IconSBtnView btn) {
			if (base_devil == null) {
				if( onClickDevil != null ) {
					onClickDevil( false );
				}

				// When SetBase refuses because of the animation state, the guide bar and icon are
				// left unchanged.
				bool setOK = SetBase(devil, true);
				if (!setOK){
					return;
				}

				// 案内バーを差し替える
				if( info_bar != null ) {
					info_bar.Close();
					info_bar = null;
				}
				info_bar = Peltevex.Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("evolve_info_2"), transform );

				if (btn != null) {
					btn.SetBase( true );
				}
				return;
			}


			if (base_devil.uniq == devil.uniq) {
				if( onClickDevil != null ) {
					onClickDevil( true );
				}

				bool setOK = SetBase(null, true);
				if (!setOK){
					return;
				}

				// 案内バーを差し替え、アイコンの状態も戻す.
				if( info_bar != null ) {
					info_bar.Close();
					info_bar = null;
				}
				info_bar = Peltevex.Game.InfoBarView.Create( TALVORA.Text.Manager.GetText("evolve_info_1"), transform );
				if (btn != null) {
					btn.SetBase( false );
					// 自分自身はレンダリングごとに再生成されるので
					// 前の状態を反映
					if (model_.isDefence(devil.uniq)) {
						btn.SetDefence();
					} else if (model_.isHelper(devil.uniq)) {
						btn.SetHelper();
					}
					else if( model_.isInParty(devil.uniq) ) {
						btn.SetParty( false );
					}
					SCDevil[] devs = model_.Devils;
					// If the clicked devil is not in the model's list, it was kept only by
					// CreateDevils, so the list is rebuilt through CreateDevils again.
					if( !Array.Exists( devs, T => T.uniq == btn.Devil.uniq )) {
						RefreshDevils( CreateDevils( devs ));
					}
				}
				return;
			}

			// 表示されているベース以外の悪魔がクリックされた場合
			// 下の素材にいないかチェック
			int ingr_idx = Array.FindIndex(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == devil.uniq);
			if (ingr_idx < 0) {
				// The devil goes into the first empty slot among the first rarity slots; when all
				// are full the click does nothing.
				for (int i = 0; i < base_devil.rarity; i++) {
					if (ingr_devils[i] == null || ingr_devils[i].Devil == null) {
						// ベースと同じ悪魔かを調べる
						if( base_devil.BD.org_id == devil.BD.org_id ) {
							// 同じ悪魔の場合、重複回避処理
							int sel = i;
							StartCoroutine( OnSameDevil(devil.uniq, sel) );
						} else {
							SetIngredientDevil(devil, i);
							if (btn != null) {
								btn.SetMaterial( true, (i + 1));
							}
						}
						break;
					}
				}
			} else {
				// The devil is already in a slot, so the click removes it and unmarks its list
				// icon.
				SetIngredientDevil(null, ingr_idx);
				if (btn != null) {
					btn.SetMaterial( false, 1 );
					// 自分自身はレンダリングごとに再生成されるので
					// 前の状態を反映
					SCDevil[] devs = model_.Devils;
					if( !Array.Exists( devs, T => T.uniq == btn.Devil.uniq )) {
						RefreshDevils( CreateDevils( devs ));
					}
				}
			}
		}



		/// <summary>
		/// 進化に使う素材をセットする
		/// </summary>
		/// <param name="devil">セットする悪魔</param>
		/// <param name="idx">セットする位置</param>
		void SetIngredientDevilItem(SCDevil devil, int idx) {

			//	配置済みのものは撤去.
			RemoveIngredientIconView( idx );
			if( ingr_devils != null && ingr_devils[idx] != null ) {
				GameObject.Destroy( ingr_devils[idx].gameObject );
				ingr_devils[idx] = null;
			}

			//	この時点で 配下には何もないはずだが一応クリア.
			IconSBtnView[] tmp = ingredientIconButtonRoot[idx].GetComponentsInChildren<IconSBtnView>();
			for( int i=0; i<tmp.Length; i++) {
				GameObject.Destroy( tmp[i].gameObject );
				tmp[i] = null;
			}

			// ベースが入っていない時は配置できません
			if(base_devil == null) {
				return;
			}

			if (devil != null) {
				var btn	=
					IconSBtnView.Create( devil, ingredientIconButtonRoot[idx], false );
				ingr_devils[idx]	= btn;

				ingr_devils[idx].onClick = (SCDevil dvl) => {
					OnIngredientDevilItemClicked(dvl, btn);
				};
				ingr_devils[idx].onLongPress = OnLongPressItem;
			}
			SelectableCheck();

			// 画面下部への案内文
			ScreenInfoUpdate();
		}

		/// <summary>
		/// 進化に使う素材一覧の中の悪魔アイテムをクリック
		/// </summary>
		/// <param name="devil"></param>
		/// <param name="btn"></param>
		void OnIngredientDevilItemClicked(SCDevil devil, IconSBtnView btn) {

			//用意してある素材のアイテムを解除
			int idx = Array.FindIndex(ingr_devils, T => T != null && T.Devil.uniq == devil.uniq);
			if (idx != -1){
				//素材をnullに
				RemoveIngredientIconView(idx);
				SetIngredientDevil(null, idx);
			}

			//用意してある素材を解除した時に移動させるアイコンを探す
			IconSBtnView[] devils = GetDevilIcons();
	        IconSBtnView back = null;
	        for (int i = 0; i < devils.Length; i++) {
	            if (devils[i] != null && devils[i].Devil.id == devil.id) {
	                back = devils[i];
	                break;
	            }
	        }
	        if (back != null) {
	        	//素材登録中を解除
	        	idx = -1;
	        	// If other slots still hold the same item id, the list icon shows the last one;
	        	// for example, removing slot 1 while slot 3 holds the same id marks the icon with
	        	// 3.
	        	for( int i = 0; i < ingr_devils.Length; i++ ) {
	        		if( ingr_devils[i] != null && ingr_devils[i].Devil.id == devil.id ){
	        			idx = i;
	        		}
	        	}
	        	if( idx == -1 ) {
	        		back.SetMaterial(false,0);
	        	} else {
	            	back.SetMaterial(true,idx+1);
	            }
	            back.SetItemNum(GetDevilItemRestNum(devil.id));
	        }
		}

		void OnDevilItemClicked(SCDevil devil, IconSBtnView btn) {
			// Nothing happens when every owned unit of this item is already placed.
			int restItemNum = GetDevilItemRestNum(devil.id);
			if(0 < restItemNum) {

				//悪魔素材リストに空きがあるか調べる
				for (int i = 0; i < base_devil.rarity; i++) {
					if (ingr_devils[i] == null) {
						SCDevil dvl = new SCDevil();
						btn.Devil.copyTo(dvl);

						//空いた番号で使用してないuniqをユニークにして登録
						long uniq = btn.Devil.uniq;
						int ingrItemNum = model_.GetDevilItemNum( btn.Devil.id );
						for(int j=0; j < ingrItemNum; j++) {
							if( !Array.Exists(ingr_devils, T => T != null && T.Devil!=null && T.Devil.uniq == (uniq+j))) {
								dvl.uniq = uniq+j;
								break;
							}
						}
						

						SetIngredientDevilItem(dvl, i);
						btn.SetMaterial(true, (i + 1));
						btn.SetItemNum(GetDevilItemRestNum(dvl.id));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Unmarks the visible list icon with the slot's uniq and destroys the slot icon, but only
		/// when such a list icon is visible; callers handle the other case themselves.
		/// </summary>
		void RemoveIngredientIconView(int idx) {

			// 配下に存在する IconSBtnViewは解除しておく.
			if( ingr_devils[idx] != null && ingr_devils[idx].Devil != null ) {
				IconSBtnView[] devils = GetDevilIcons();
				var dve = Array.Find( devils, T => T.Devil.uniq == ingr_devils[idx].Devil.uniq );
				if( dve != null ) {
					dve.SetMaterial(false, 1);
					GameObject.Destroy( ingr_devils[idx].gameObject );
					ingr_devils[idx] = null;
				}
			}
		}

		IEnumerator OnSameDevil( long uniq, int idx ){
			if( onSameDevil == null ) {
				yield break;
			}

			// rep stays -1 unless the handler calls back, so no reply means nothing is placed.
			int rep = -1;
			yield return onSameDevil(uniq, idx, (int replyVal)=>{
				rep = replyVal;
			});
			if( rep == 1 ) {
				//OKの場合は設置する.
				var devs = GetDevilIcons();
				// The devil is looked up among the visible list icons by uniq when the reply
				// arrives.
				var dev = Array.Find( devs, T => T.Devil.uniq == uniq );
				SetIngredientDevil( dev.Devil, idx);
				dev.SetMaterial( true, (idx + 1));
			}
		}

		public void ScreenInfoUpdate() {
			// 表示文
			int ptn = 1;
			if( base_devil != null && this.base_devil != null ) {
				ptn++;
			}
			if( EvolveCheck() ) {
				ptn++;
			}
			string msg = TALVORA.Text.Manager.GetText("evolve_info_msg_" + ptn.ToString());
			// テキストオブジェクトが存在しない場合は生成する
			if (infoView != null) {
				infoView.UpdateText(msg);
			} else {
				infoView = InfoView.Create(msg, "evolve");
			}

			if( btnBack ) {
				// Moving these to the last sibling draws them above the list, in uGUI drawing
				// order.
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = OnClickBack;
			} else {
				btnBack = ButtonBack.Create( this.transform, null);
				btnBack.onClick = OnClickBack;
			}
			
			// ミニビューを最前面へ
			if(resourceMiniView != null) {
				trsResourceMiniViewRoot.transform.SetAsLastSibling();
			}
			else {
				resourceMiniView = ResourceView.CreateSingle(ResourceType.Gold, this.transform, TALVORA.uGUI.Layer.Overlay);
			}
			
			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
			viewFilter.transform.SetAsLastSibling();
			
			// The tutorial disables the filter and back buttons so the user stays on the guided
			// path.
			if( model_.isTutorial ) {
				viewFilter.SetInteractabled(false);
				btnBack.SetInteractabled(false);
			}
		}


		void OnClickBack() {
			if( onClickBack != null ) {
				onClickBack();
			}
		}


		/// <summary>
		/// 現在表示されている悪魔アイコンのリストだけ取得する
		/// </summary>
		/// <returns></returns>
		IconSBtnView[] GetDevilIcons() {
			// Returns only the icons that currently exist as children of content, not one icon per
			// devil in the data.
			return content.GetComponentsInChildren<IconSBtnView>();
		}

		/// <summary>
		/// 素材として選択されているかの確認
		/// </summary>
		/// <param name="devilIcons">存在するアイコンの配列</param>
		void SelectableCheck(IconSBtnView[] devilIcons = null) {
			//進化前の悪魔を作る事ができるかのフラグ用

			bool bd = true;
			if (devilIcons == null) {
				devilIcons = GetDevilIcons();
			}

			// 悪魔一覧にすでにある土台の悪魔はマテリアルを変える
			if (base_devil != null) {
				IconSBtnView btn = Array.Find(devilIcons, T => T.Devil.uniq == base_devil.uniq);
				if (btn != null) {
					btn.SetBase(true);
				}
			}

			// 上の用意してる素材にある悪魔はマテリアルを変える
			if (ingr_devils != null) {
				for (int i = 0; i < ingr_devils.Length; i++) {
					IconSBtnView item = ingr_devils[i];
					if (item != null) {
						// A slot icon is shown invalid while its devil is locked.
						item.SetValid(!item.Devil.is_lck);
						if (item.Devil.isItem == false) {
							IconSBtnView v = Array.Find(devilIcons, T => T.Devil.uniq == item.Devil.uniq);
							if (v != null) {
								v.SetMaterial(true, (i + 1));
							}
						} else{
							//　アイテムは同じidのアイコンを探す
							var w = Array.Find( devilIcons, T => T.Devil.id == item.Devil.id );
							if( w != null ) {
								w.SetMaterial(true, (i + 1));
							}
						}
					}
				}
			}

			// Each handler shows a fly text and is stored as btn.onInvalid; later checks overwrite
			// earlier ones, so for a locked helper the helper message wins.
			System.Action<SCDevil> onDevilOnHelper = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_helper"));
			};
			System.Action<SCDevil> onDevilOnDungeon = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_dungeon"));
			};
			System.Action<SCDevil> onDevilOnDefence = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_defence"));
			};
			System.Action<SCDevil> onDevilOnRarity = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_rarity"));
			};
			System.Action<SCDevil> onDevilOnFull = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_full"));
			};
			System.Action<SCDevil> onDevilOnLvShort = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_level_not_enough"));
			};
			System.Action<SCDevil> onDevilOnRock = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_lock"));
			};
			System.Action<SCDevil> onDevilOnMax = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_rarity_max"));
			};
			System.Action<SCDevil> onDevilOnItem  = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_because_item"));
			};
			System.Action<SCDevil> onTutoRarityNG  = (SCDevil dv) => {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_tutorial_high_rarity"));
			};


			// The slots count as full when the filled count equals the base rarity; for example
			// rarity 2 with two filled slots makes unselected devils unclickable.
			bool isUnselectableDevil = false;
			if( base_devil != null ) {
				var rarity = base_devil.rarity;
				var invalidCount = 0;
				foreach ( var ingr in this.ingr_devils ) {
					if (ingr != null && ingr.Devil != null ) {
						invalidCount++;
					}
				}
				if (invalidCount == rarity ) {
					isUnselectableDevil = true;
				}
			}

			if( devilIcons == null ) {
				return;
			}

			// 悪魔一覧で選択可能悪魔のチェック
			foreach (var btn in devilIcons) {
				bool valid		= true;
				bool clickable	= true;
				System.Action<SCDevil> onInvalid = null;

				// ロックされているものは選択不可にする
				if( btn.Devil.is_lck) {
					btn.DispLock(true);
					clickable = false;
					onInvalid = onDevilOnRock;
				} else {
					btn.DispLock(false);
				}

				// パーティ編成で入っているものは表示を変える
				if (model_.isInParty(btn.Devil.uniq)) {
					btn.SetParty(false);
				}

				if (model_.isGateDungeon(btn.Devil.uniq))
				{
					btn.SetDungeon();
					valid = false;
					clickable = false;
					onInvalid = onDevilOnDungeon;
				} else if (model_.isDefence(btn.Devil.uniq)) {
					btn.SetDefence();
					valid &= bd;
					clickable = false;
					onInvalid = onDevilOnDefence;
				} else if (model_.isHelper(btn.Devil.uniq)) {
					btn.SetHelper();
					clickable = false;
					onInvalid = onDevilOnHelper;
				}

				// With no base, devils are judged as base candidates: max level, not max rarity,
				// not an item, and below the tutorial rarity limit during the tutorial.
				if (this.base_devil == null) {
					if( ! model_.isMaxLevel(btn.Devil.uniq) ) {
						valid = false;
						onInvalid = onDevilOnLvShort;
					}
					if( model_.isMaxRarity(btn.Devil.uniq) ) {
						valid = false;
						onInvalid = onDevilOnMax;
					}
					if( model_.isTutorial && (btn.Devil.rarity >= Model.TUTORIAL_HIGH_RARITY_DISABLED) ) {
						valid = false;
						clickable = false;
						onInvalid = onTutoRarityNG;
					}
					if( btn.Devil.isItem ) {
						valid = false;
						onInvalid = onDevilOnItem;
					}
				} else {
					// With a base, devils of another rarity, and any unselected devil once the
					// slots are full, cannot be clicked.
					if (isUnselectableDevil && !isSelected(btn.Devil.uniq)) {
						clickable = false;
						onInvalid = onDevilOnFull;
					}


					//	ランク不一致は触れないようにする.
					if( this.base_devil.rarity != btn.Devil.rarity ) {
						clickable = false;
						onInvalid = onDevilOnRarity;
					}
				}

				// With no base, SetValid uses valid, so lock and helper only change the message
				// there; with a base it uses clickable, and the base itself stays valid so it can
				// be clicked to clear.
				if (this.base_devil == null) {
					btn.SetValid(valid);
				} else if (this.base_devil.uniq == btn.Devil.uniq) {
					btn.SetValid(true);		// 素材選択時はベースを選択可能にする
				} else {
					btn.SetValid(clickable);
				}
				btn.onInvalid = onInvalid;

				if( btn.Devil.isItem ) {
					// Item icons show how many units are still free to place.
					int restItemNum = GetDevilItemRestNum(btn.Devil.id);
					btn.SetItemNum(restItemNum);
				}
			}

			// 悪魔選択一覧の選択中の悪魔にベースマテリアルをセットする
			if (base_devil != null) {
				var btn = Array.Find(devilIcons, T => T.Devil.uniq == base_devil.uniq);
				if (btn != null) {
					btn.SetBase( true );
				}
			}

			okBtn.GetComponent<Image>().material = ( EvolveCheck() ) ? normalMaterial : disabledMaterial;
		}

		/// <summary>
		/// 素材悪魔を登録済みかのチェック
		/// </summary>
		/// <param name="uniq"></param>
		/// <returns></returns>
		bool isSelected(long uniq) {
			// Returns true when the uniq is the base or is in any slot.
			if (base_devil != null && base_devil != null) {			
				if (base_devil.uniq == uniq ) {
					return true;	
				}
			}

			foreach (var ingr in ingr_devils) {
				if (ingr != null && ingr.Devil != null ) {
					if (ingr.Devil.uniq == uniq ) {
						return true;	
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 進化できるかのチェック
		/// </summary>
		/// <returns>進化できたらtrue,できなかったらfalse</returns>
		bool EvolveCheck() {
			// Passes when a base with a non-zero uniq is set, the first rarity slots hold unlocked
			// devils with non-zero uniq, and the cost (zero in the tutorial) can be paid.
			if (base_devil == null || base_devil.uniq==0 ) {
				return false;
			}

			int rarity = base_devil.rarity;

			for (int i = 0; i < rarity; i++) {
				if (ingr_devils[i] == null || ingr_devils[i].Devil == null || ingr_devils[i].Devil.uniq == 0 || ingr_devils[i].Devil.is_lck) {
					return false;
				}
			}
			int cost = model_.isTutorial ? 0 : model_.Cost( base_devil );
			if( !model_.EnoughMoney(cost) ) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Example with rarity 3 slots holding devil A, an item and devil B: ingr becomes [A, B],
		/// and items are passed separately through GetDevilItems.
		/// </summary>
		bool EvolveCheck( ref long base_uniq, ref long[] ingr ) {
			if( !EvolveCheck() ) {
				return false;
			}

			// ベースと素材のuniq IDのみ取得.
			base_uniq =  base_devil.uniq;
			// 悪魔素材だけ取得し、アイテム素材は含めない.
			List<long>	tmp = new List<long>();
			for (int i = 0; i < base_devil.rarity; i++) {
				if( ingr_devils[i] != null && !ingr_devils[i].Devil.isItem ) {
					tmp.Add( ingr_devils[i].Devil.uniq );
				}
			}
			ingr = tmp.ToArray();
			return true;
		}

		void OnEvolveOK() {
			long		base_uniq	= 0;
			long[]	ingr	= null;
			// Each check shows its own message in this order: no base, empty slot, locked
			// ingredient, not enough money; EvolveCheck then decides whether the callback runs.
			if (base_devil == null) {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_select_base"));
				return;
			}

			int rarity = base_devil.rarity;

			for (int i = 0; i < rarity; i++) {
				if (ingr_devils[i] == null) {
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_select_ingr"));
					return;
				}
			}

			// 素材がロックされてる場合
			for (int i = 0; i < ingr_devils.Length; i++) {
				if( ingr_devils[i] != null && ingr_devils[i].Devil.is_lck) {
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_ingr_locked"));
					return;
				}
			}

			int cost = model_.isTutorial ? 0 : model_.Cost( base_devil );
			if( !model_.EnoughMoney(cost) ) {
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_money_short"));
				return;
			}

			if( EvolveCheck( ref base_uniq, ref ingr) && (onEvolveOk != null) ) {
				onEvolveOk( base_devil, ingr, GetDevilItems() );
			}
		}

		/// <summary>
		/// 右下フィルタボタンのクリック処理.
		/// </summary>
		void OnClickFilter() {
			// フィルタシーンへ遷移する.
			if( onClickFilter != null ) {
				onClickFilter();
			}
		}

		// 既に用意したアイテム数確認
		int GetDevilItemRestNum(int id) {

			// Free count is the number owned minus the slots holding that id; for example 3 owned
			// and 2 placed gives 1.
			int ingrCount = ingr_devils == null ? 0 : ingr_devils.Count( T => T != null && T.Devil != null && T.Devil.id==id);
			int itemNum = model_.GetDevilItemNum(id);
			int itemRestNum = itemNum-ingrCount;
			return itemRestNum;

		}

	    public void UpdateDevil(SCDevil devil) {
	        if (devil == null) { return; }

	        // 変化があったアイコンを探す
	        IconSBtnView lcl_face = null;
	        // Searches the rows the scroll currently holds for the icon with this uniq.
	        foreach (RectTransform rt in rscr.ItemList) {
	            IconSBtnView[] btns = rt.GetComponentsInChildren<IconSBtnView>();
	            lcl_face = Array.Find(btns, t => t.Devil.uniq == devil.uniq);
	            if (lcl_face != null) {
	                break;
	            }
	        }
	        if (lcl_face != null) {
	            lcl_face.SetNew(devil.is_new);
	            lcl_face.DispLock(devil.is_lck);

				// A devil that becomes locked is taken out of its slot.
				if (devil.is_lck) {
					int idx2 = Array.FindIndex(ingr_devils, T => T != null && T.Devil != null && T.Devil.uniq == devil.uniq);
					if(idx2 != -1) {
						// ロックがかかった悪魔はリストから削除
						SetIngredientDevil( null, idx2 );
					}
				}
	        }
			// Runs even when no icon matched, so the OK button and all icons reflect the new data.
			SelectableCheck();
	    }

		/// <summary>
		/// チュートリアルのドラマを開始する.
		/// </summary>
		void OnTutorialStart(int idx) {
			// The drama id is idx + 1 padded to three digits; for example idx 2 gives "003".
			string id = string.Format("{0:D3}", idx + 1);
			OnDramaStart(idx, DramaType.Tutorial);
			// Ending the drama calls OnTutorialEnd to chain the next step, and taps on tagged
			// nodes go to InvokeDramaTap.
			ViewOnDrama.Create(model_.igt, id, (bool is_skip) => {
				OnTutorialEnd(idx);
			}, (string _tag) => {
				OnTutorialTap(idx, _tag);
			}, null, false, TALVORA.uGUI.Layer.Overlay, false);
		}

		/// <summary>
		/// チュートリアル中のタップ.
		/// </summary>
		void OnTutorialTap(int idx, string tag) {
			InvokeDramaTap(idx, tag);
		}

		/// <summary>
		/// チュートリアルのドラマ終了.
		/// </summary>
		void OnTutorialEnd(int idx) {
			OnDramaEnd(idx, DramaType.Tutorial);
			// Step 2 leads to step 3; step 3 repeats until the first rarity slots are filled, then
			// step 4 starts.
			if( idx == 2 ) {
				OnTutorialStart( 3 );
			} else if( idx == 3 ) {
				// 素材が揃うまで素材選択の案内を繰り返す
				IconSBtnView[] devs = ingr_devils;
				Array.Resize(ref devs, base_devil.rarity );
				if( Array.Exists( devs, (T)=>{ return T == null; } )) {
					OnTutorialStart( 3 );
				} else {
					OnTutorialStart( 4 );
				}
			}
		}


	}
}
