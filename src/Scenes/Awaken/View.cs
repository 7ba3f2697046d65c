/*
 * Runs the awaken screen. It shows a scrollable grid of devil icons, lets the player pick one base
 * devil, and fills panels with that devil's details and its stats after awakening. Button presses
 * go out through the public Action fields. Create loads the prefab and runs Setup, which builds
 * the filter, the list, the scroll-item icon and the first base devil. SetBase is the hub: it
 * writes model_.base_devil, redraws every panel, then SelectableCheck re-marks all icons. End
 * saves the scroll position and Restart restores it, rebuilding the list only when the devil order
 * has changed.
 */
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.DevilList;
using Peltevex.Game.Drama;
using Peltevex.Game.Prize;
using Peltevex.Game.Tutorial;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Scenes.Buildup.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;
using UIManager = Peltevex.Sys.UI.Manager;

namespace Peltevex.Scenes.Awaken {
    public class View : Peltevex.Utility.MVC.View {
		[SerializeField]
		private Animator			anim			= null;
		[SerializeField]
		private Button				btnAwaken		= null;
		[SerializeField]
		private Material			normalMaterial	= null;
		[SerializeField]
		private Material			disabledMaterial= null;
		/// <summary>
		/// Offset added to each increase gauge's saved position, scaled by how far the current stat
		/// fills its bar, so the increase starts where the current bar ends.
		/// </summary>
		[SerializeField]
		private Vector3				vecMove			= new Vector3( 160.46f, 92.57f, 0f );
		[SerializeField]
		private Color				colNotEnougth	= Color.red;

		[SerializeField]
		private Animator			devilAnim		= null;
		[SerializeField]
		private RawImage			imgBaseDevil	= null;
		[SerializeField]
		private Texture				texDummy		= null;
		[SerializeField]
		private UnityEngine.UI.Text	txtBaseDevilRace= null;
		[SerializeField]
		private Transform			gradeRoot		= null;
		[SerializeField]
		private Transform			archeRoot		= null;
		[SerializeField]
		private UnityEngine.UI.Text	txtBaseDevilName= null;
		[SerializeField]
		private Transform			rarityBaseRoot	= null;
		[SerializeField]
		private UnityEngine.UI.Text	txtBaseDevilLv	= null;
		[SerializeField]
		private Button				btnSwitch		= null;
		[SerializeField]
		private Transform			skillNode		= null;
		[SerializeField]
		private SimpleSkillView		skillView		= null;
		[SerializeField]
		private Transform			statusNode		= null;
		[SerializeField]
		private StatusView			statusView		= null;
		[SerializeField]
		private UnityEngine.UI.Text[]	txtCharaStats	= null;
		[SerializeField]
		private UnityEngine.UI.Text[]	txtCharaStatsInc= null;
		[SerializeField]
		private UnityEngine.UI.Image[]	imgCharaStatsGauge		= null;
		[SerializeField]
		private UnityEngine.UI.Image[]	imgCharaStatsGaugeEx	= null;
		[SerializeField]
		private UnityEngine.UI.Image[]	imgCharaStatsIncGauge	= null;
		[SerializeField]
		private UnityEngine.UI.Image[]	imgCharaStatsIncGaugeEx	= null;
		/// <summary>
		/// Filled once in Setup. Later repositioning in SetBase always starts from these values, so
		/// moves do not add up over calls.
		/// </summary>
		private Vector3[]			orgCharaStatsIncGaugePos = null;
		[SerializeField]
		private Transform			resistNode		= null;
		private ResistView			resistView		= null;
		[SerializeField]
		private UnityEngine.UI.Text	txtHP			= null;
		[SerializeField]
		private Transform[]			itemRoot		= null;
        private ItemView[] items = null;

        [SerializeField]
		private TALVORA.uGUI.ReuseScroll rscr		= null;
		public TALVORA.uGUI.ReuseScroll Rscr {get{return rscr;}}

		[SerializeField]
		private Transform	content			= null;
		/// <summary>
		/// Written by End and applied again by Restart, so the list keeps its scroll offset across
		/// an interruption.
		/// </summary>
		private Vector2		content_pos		= Vector2.zero;
		[SerializeField]
		private Transform	filterRoot		= null;
		private Peltevex.Game.SortFilter.Button		viewFilter		= null;
        [SerializeField]
		private Button		btnAwakenItem	= null;
		[SerializeField]
		private Transform	scrollRoot		= null;
		private Game.Prize.View	scrollIcon		= null;
		[SerializeField]
		private UnityEngine.UI.Text	scrollText		= null;

		private	InfoView		infoView		= null;
		private ButtonBack		btnBack			= null;

		/// <summary>
		/// True shows the skill panel; false shows the status and resist panels instead.
		/// OnClickSwitch flips it, and SetBase reads it.
		/// </summary>
		private bool				dispSwitch		= true;

		public Action			onClickFilter;
		public Action			onClickBack;
		public Action<long>		onClickAwaken;
		public Action<long>		onClickAwakenItem;
		public Action<SCDevil>	onLongPressDevil;
		public Action<SCItem>	onLongPressItem;
		public Action<SCSkill, bool>	onClickSkill;
		public Action<SCPrize>	onClickItem;


		private Model				model_;
        /// <summary>
        /// Release-skill effect built by SetBase under the skill root. Restart and
        /// SetAwakeSkillEffectActive show or hide it.
        /// </summary>
        private GameObject			open_skill_ob = null;

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="model">モデル.</param>
		/// <param name="filter">フィルタ表示されているか.</param>
		/// <returns>インスタンス.</returns>
		public static View			Create( Model model, bool filter )
		{
			// Setup must run right after creation, because every handler reads model_.
			var v = UIManager.Create<View>( "Prefabs/Awaken/awaken_ui", null, "awaken" );
			v.Setup( model, filter );
			return v;
		}
		private void				Setup( Model model, bool filter )
		{
			model_	= model;

			// The colour comes from the inspector and is written into a static on Model, so other
			// code reading Model.COLOR_NOT_ENOUGH sees this value.
			Model.COLOR_NOT_ENOUGH = colNotEnougth;
			// アニメーションの差分位置を保持
			orgCharaStatsIncGaugePos = new Vector3[imgCharaStatsIncGauge.Length];
			// Positions must be captured before any gauge is moved, because SetBase computes each
			// new position from these originals.
			for( int i = 0; i < orgCharaStatsIncGaugePos.Length; i++ ){
				orgCharaStatsIncGaugePos[i] = imgCharaStatsIncGauge[i].rectTransform.localPosition;
			}

			// フィルタとソート
			viewFilter	= Peltevex.Game.SortFilter.Button.Create( filterRoot, model_.SortName, !model_.isAwakenTutorial );
			viewFilter.onClickFilter	= OnClickFilter;
			viewFilter.SetNum( TALVORA.Text.Manager.GetText( "game_num_slash_max" , Game.DevilList.Model.DevilNum , Game.DevilList.Model.DevilMax  ) );
			// Outside the tutorial, the filter button plays its entry step and its sort is applied
			// through ChangeSort. In the tutorial only the sort label is set.
			if( !model_.isAwakenTutorial ) viewFilter.OnEntry();

			// 悪魔リストの再作成
			RefreshDevils( model.Devils );
			if( model_.isAwakenTutorial ) viewFilter.SetTxtSort(model.SortName);
			else ChangeSort(model.SortName, filter);

			// 秘伝の書スクロール
			Http.Prize.SCPrize p = new Http.Prize.SCPrize();
			// The same prize values are rebuilt in Restart, which calls Setup on this existing
			// icon instead of creating a new one.
			p.id	= 4200;				// id
			p.num	= model.scrollNum;	// num
			p.type	= 2;
			scrollIcon	= Game.Prize.View.Create( p, scrollRoot, null, true, false );
			// Tapping the icon takes the same checked path as btnAwakenItem. A long press is
			// forwarded as an item press.
			scrollIcon.onClick = ( i ) => OnClickAwakenScroll();
			scrollIcon.onLongPress = OnClickItem;

			// Only the zero count is styled here: red text and the disabled material.
			if( model_.scrollNum == 0 ){
				scrollText.color = Model.COLOR_NOT_ENOUGH;
				scrollIcon.IconMaterial= disabledMaterial;
			}

			// 素材悪魔設定
			SetBase( model.InitialBaseDevil );

			btnAwaken.onClick.AddListener( OnClickAwaken );
            btnAwakenItem.onClick.AddListener(OnClickAwakenScroll);
            btnSwitch.onClick.AddListener( OnClickSwitch );

            // Restart shows this panel again by enabling its GameObject and Canvas; InfoHide
            // disables both.
            infoView = InfoView.Create( TALVORA.Text.Manager.GetText("awaken_info_msg") , "awaken" );
			btnBack	= ButtonBack.Create( this.transform );
			btnBack.onClick = OnClickBack;

			anim.SetTrigger( "entry" );

			// In the tutorial the filter and back buttons are locked, so the player cannot leave
			// or re-sort mid-tutorial.
			if( model_.isAwakenTutorial ){
				viewFilter.SetInteractabled( false );
				btnBack.SetInteractabled( false );
			}
		}

		/// <summary>
		/// Disables the GameObject and the Canvas together; Restart turns both back on.
		/// </summary>
		public void InfoHide(){
			if( infoView != null ) {
				infoView.gameObject.SetActive( false );
				infoView.GetComponent<Canvas>().enabled = false;
			}
		}

		/// <summary>
		/// 画面が中断されました.
		/// </summary>
		public void End(){
			// Must run before the screen is left, or Restart puts back a stale or zero offset.
			content_pos	= content.GetComponent<RectTransform>().anchoredPosition;
		}

		/// <summary>
		/// リスタート.
		/// </summary>
		public void Restart( Model model ){
			// 保存してあった位置を再設定
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;

            // Shows the effect again, since OnLongPressDevil hides it before another screen opens.
            if (open_skill_ob)
            {
                open_skill_ob.SetActive(true);
            }

			anim.SetTrigger( "entry" );

			// The base panel is cleared only if the model lost its base. Otherwise the last drawn
			// base stays as is.
			if( model.base_devil == null ) SetBase( null );

			// 悪魔リストの再作成
			var devils = CreateDevils( model.Devils );
			// A rebuild destroys and recreates every row. When the ordered ids still match,
			// re-marking the existing icons is enough.
			if( needRefresh( devils ) ) RefreshDevils( devils );
			else SelectableCheck();

			// 秘伝の書スクロール
			Http.Prize.SCPrize p = new Http.Prize.SCPrize();
			p.id	= 4200;				// id
			p.num	= model.scrollNum;	// num
			p.type	= 2;
			// This block uses model_.scrollNum, not the model argument.
			scrollIcon.Setup( p, false, false, true );
			if( model_.scrollNum == 0 ){
				scrollText.color = Model.COLOR_NOT_ENOUGH;
				scrollIcon.IconMaterial= disabledMaterial;
			}

			if( infoView ) {
				infoView.gameObject.SetActive( true );
				infoView.GetComponent<Canvas>().enabled = true;
			}
		}

		public void Reset()
		{
			
		}
		/// <summary>
		/// Replaces the filter button's sort, then turns its filter indicator on or off.
		/// </summary>
		public void ChangeSort( string sortName, bool filter ){
			viewFilter.ChangeSort( sortName );
			viewFilter.EnableFilter( filter );
		}

		public void OnDramaStart( int idx ){ OnTutorialDramaStart( idx );}
		public void OnDramaEnd  ( int idx ){ OnTutorialDramaEnd  ( idx );}

		public void OnTutorialDramaStart( int idx )
		{
			// Only drama 1 is handled. The tags mark the material area, the wipe and the awaken
			// button as tutorial targets.
			switch( idx ){
				case 1:
					tutorialMaterial.tag = "tutorial_tgt_node_0";
					tutorialWipe.tag     = "tutorial_tgt_wipe_0";
					btnAwaken.tag = "tutorial_tgt_node_1";
					break;
			}
		}

		public void OnTutorialDramaEnd ( int idx ){}

		[SerializeField] GameObject tutorialMaterial, tutorialWipe;
		/// <summary>
		/// Removes the tutorial tags, then fires the awaken button's click. A tutorial tap
		/// therefore goes through the same checks as a real press.
		/// </summary>
		public void InvokeDramaTap( int idx, string tag ){
			switch( idx ){
				case 1:
					tutorialMaterial.tag = "Untagged";
					tutorialWipe.tag     = "Untagged";
					btnAwaken.tag = "Untagged";
					btnAwaken.onClick.Invoke();
					break;
			}
		}

        public void SetAwakeSkillEffectActive(bool enable) {
            if( open_skill_ob ) open_skill_ob.SetActive(enable);
        }

        /// <summary>
        /// Searches the rows built so far for the icon with the same uniq. It refreshes that icon's
        /// new and lock marks, then re-marks every icon. If no icon matches, only the re-marking
        /// runs.
        /// </summary>
        public void UpdateDevil(SCDevil devil) {
            if (devil == null) return;
            IconSBtnView btn = null;

            foreach (var r in rscr.ItemList) {
                var sBtns = r.GetComponentsInChildren<IconSBtnView>();
                btn = Array.Find(sBtns, (t) => { return t.Devil.uniq == devil.uniq; });
                if (btn != null) break;
            }
            
            if(btn != null) {
                btn.SetNew(devil.is_new);
                btn.DispLock(devil.is_lck);
            }
            SelectableCheck();
        }

        #region 機能
		/// <summary>
		/// The comparison depends on order. Server ids [5,7] against icons [7,5] return true, so a
		/// re-sort alone forces a rebuild.
		/// </summary>
		bool					needRefresh( SCDevil[] devils )
		{
			var serverIDs	= devils.Select( X => X.uniq ).ToArray();
			var clientIDs	= GetDevilIcons().Select( X => X.Devil.uniq ).ToArray();
			return !serverIDs.SequenceEqual( clientIDs );
		}

		void					RefreshDevils( SCDevil[] devils )
		{
			// 悪魔リストの再作成
			ObjectUtil.destroyChildren( content );
			// Old rows are destroyed first, so no stale icon survives next to the new lines.
			CreateLines( devils );
		}

		/// <summary>
		/// 素材用悪魔を作成.
		/// </summary>
		/// <returns>素材悪魔配列.</returns>
		SCDevil[]			CreateDevils( SCDevil[] devils )
		{
			// Builds the order: item entries first, then the current base if the list lacks it,
			// then ordinary devils. For [itemA, d1, d2] with base d9 not listed, the result is
			// [itemA, d9, d1, d2]. A base already listed is not added twice.
			List<SCDevil>	materialDevils = new List<SCDevil>();

			// 選択中の素材悪魔
			SCDevil	awaken_item_devil = model_.base_devil;

			// 素材悪魔がリストに無ければアイテムの後に加える
			materialDevils.AddRange( devils.Where( T => T.isItem ) );	// 召喚アイテム
			if( awaken_item_devil != null && !Array.Exists( devils, T => T.uniq == awaken_item_devil.uniq ) ) materialDevils.Add( awaken_item_devil );	// 素材悪魔
			materialDevils.AddRange( devils.Where( T => !T.isItem ) );	// 一般的な悪魔
			return materialDevils.ToArray();
		}


		/// <summary>
		/// 行作成.
		/// </summary>
		/// <param name="devils">悪魔</param>
		void				CreateLines( SCDevil[] devils )
		{
			// Rows hold eight icons, and the row count rounds up: 17 devils give (17+7)/8 = 3
			// rows.
			rscr.Clear();
			IconSBtnView.ViewType type = ( model_.SortIndex == Game.DevilList.Model.Sort.SkillPt ) ?
				IconSBtnView.ViewType.SkillPt :
				IconSBtnView.ViewType.Lv;
			int line = (devils.Length + 7) / 8;
			// The same callback sets up new and recycled rows. Row idx shows devils from idx*8,
			// and only that row's icons are re-marked, because a recycled row may show other
			// devils.
			rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) => {
				var c = go.GetComponent<Peltevex.Scenes.Buildup.UI.LineView>();
				c.Setup( devils, idx * 8, 0, null, type );
				c.onClick = OnClickDevil;
				c.onLongPress = OnLongPressDevil;
				SelectableCheck( c.GetComponentsInChildren<IconSBtnView>() );
			};
			rscr.Setup( line );
		}
		/// <summary>
		/// 作成された悪魔アイコンを取得.
		/// </summary>
		/// <returns>アイコン.</returns>
		IconSBtnView[] GetDevilIcons(){return content.GetComponentsInChildren<IconSBtnView>();}

		/// <summary>
		/// 作成された悪魔一覧の選択可否を表示.
		/// </summary>
		void				SelectableCheck( IconSBtnView[] devilIcons = null )
		{
			// Without an argument, every icon under content is checked.
			if( devilIcons == null ) devilIcons = GetDevilIcons();

			System.Action<SCDevil> msgSelectDungeon = ( dv ) => Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_because_dungeon" ) );
			System.Action<SCDevil> msgAlreadyAwaken = ( dv ) => Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_already" ) );
			foreach( var btn in devilIcons ){
				bool valid = true;
				Action<SCDevil> onInvalid = null;

				// The base icon is only marked as base. Any other icon gets party, dungeon, helper
				// or defence marks, and only the dungeon case blocks selection.
				if( model_.base_devil != null && model_.base_devil.uniq == btn.Devil.uniq ){
					btn.SetBase( true );
				}else{
					btn.SetBase( false );
					if( model_.isInParty( btn.Devil.uniq ) ) btn.SetParty( false );
					if( model_.isGateDungeon( btn.Devil.uniq ) ){ btn.SetDungeon(); valid = false; onInvalid = msgSelectDungeon; }
                    else if( model_.isHelper( btn.Devil.uniq ) ){ btn.SetHelper(); }
                    else if( model_.isDefence( btn.Devil.uniq ) ){ btn.SetDefence(); }
				}

				// 覚醒済み
				if( btn.Devil.is_awk ){ valid = false; btn.SetValid( false ); btn.SetAwakenError( true, false ); onInvalid = msgAlreadyAwaken; }
				// 進化条件
				else if( !model_.AwakenEnable( btn.Devil ) ){ btn.SetAwakenError( false, true ); }
				else btn.SetAwakenError( false, false );
				// The final valid flag and message come from both checks above. A blocked icon
				// shows its message through onInvalid instead of selecting.
				btn.SetValid( valid );
				btn.onInvalid = onInvalid;
			}
		}
		/// <summary>
		/// 素材悪魔のセット
		/// </summary>
		/// <param name="baseDevil">素材にしたい悪魔データ.</param>
		bool		SetBase( SCDevil devil, bool onClick=false )
		{

			if( devil != null ){

				if( onClick ){
					if( !devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_wait" ) )
						if( !devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_stay" ) ) return false;
				}

				model_.base_devil	= devil;
				ObjectUtil.destroyChildren( gradeRoot );
				ObjectUtil.destroyChildren( archeRoot );
				{
					// Name, race, grade and image come from the static devil data looked up by id.
					// Level, rarity and arche come from the owned devil instance.
					var bd = Context.FindDevil( devil.id );
					ImageLoader.Request( imgBaseDevil, Peltevex.Common.Static.GetImageFilePath( Static.Icon.DevilMedium, bd.img ), null );
					imgBaseDevil.GetComponent<IllustView>().Setup( bd );
					txtBaseDevilRace.text	= Context.FindDevilRaceName( bd.race );
					txtBaseDevilName.text	= bd.name;
					GradeView.Create( gradeRoot, bd.grade );
					ArcheView.Create( devil.arc, archeRoot, ArcheView.Size.L );
				}
				{
					var lv	= devil.lv;
					txtBaseDevilLv.text		= lv.ToString();
				}

				ObjectUtil.destroyChildren( rarityBaseRoot );
				RarityView.Create( devil.rarity, devil.is_awk, rarityBaseRoot );

				// In stay, a devil is already on screen, so back then entry replays the swap. In
				// wait, entry alone brings it in. Triggers are reset first so an old pending
				// trigger does not fire twice.
				if( devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_stay" ) ){
					var s = "back";
					devilAnim.ResetTrigger( s );
					devilAnim.SetTrigger( s );
					s = "entry";
					devilAnim.ResetTrigger( s );
					devilAnim.SetTrigger( s );
				}else if( devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_wait" ) ){
					devilAnim.ResetTrigger( "entry" );
					devilAnim.SetTrigger( "entry" );
				}

				btnAwaken.image.material = model_.AwakenEnable( devil ) ? normalMaterial : disabledMaterial;

				skillNode.gameObject.SetActive( true );
				statusNode.gameObject.SetActive( true );
				resistNode.gameObject.SetActive( true );

                open_skill_ob = null;
                //開放スキルのスキル順を取得
                TALVORA.uGUI.Manager.ClearGroup("awaken_release_skill");
                // Uses the first skill with is_awake. If none has it, the effect goes on skill 0.
                int release_skill_id = 0;
                for (int i = 0; i < devil.BD.skl.Length; i++) {
                    if (devil.BD.skl[i].is_awake) {
                        release_skill_id = i;
                        break;
                    }
                }
                //開放スキルのスキル順のEffectを表示
                UnityEngine.Transform s_parent = skillView.SkillRoot(release_skill_id);
                open_skill_ob = UIManager.Create("Prefabs/Awaken/skill_release_item", s_parent, "awaken_release_skill", null, TALVORA.uGUI.Layer.UI);
                // Made the first child, so it draws behind the skill root's other children.
                open_skill_ob.transform.SetAsFirstSibling();
                open_skill_ob.transform.Find("anim_root/txt_release").GetComponent<UnityEngine.UI.Text>().text = TALVORA.Text.Manager.GetText("awaken_release_txt");
                // スキル情報セットアップ
                skillView.onClickSkill = OnClickSkill;
				// The skill view builds hidden when the status panel is on display, and the node
				// follows dispSwitch.
				skillView.SetupAwaken( devil, !dispSwitch );
				skillNode.gameObject.SetActive( dispSwitch );
				// ステータス情報セットアップ
				statusView.Refresh( devil );
				statusView.Restart();
				// パラメータゲージの準備
				SCDevil	now = devil;
				// The post-awaken stats are a copy, each multiplied by AwakenBonus and truncated.
				// With str 100 and a bonus of 1.25, post.str is 125. HP drops hp_bns before
				// scaling.
				SCDevil post= devil.clone();
				post.str= (int)(post.str * model_.AwakenBonus);
				post.mag= (int)(post.mag * model_.AwakenBonus);
				post.vit= (int)(post.vit * model_.AwakenBonus);
				post.agi= (int)(post.agi * model_.AwakenBonus);
				post.luk= (int)(post.luk * model_.AwakenBonus);
				post.hp = (int)((post.hp - post.hp_bns) * model_.AwakenBonus);
				// ゲージバーの初期化
				for( int i = 0; i < imgCharaStatsGauge.Length; ++i ) {
					imgCharaStatsGauge[i].fillAmount = 0f;
					imgCharaStatsGaugeEx[i].fillAmount = 0f;
				}
				// ゲージバーの初期化
				for( int i = 0; i < imgCharaStatsIncGauge.Length; ++i ) {
					imgCharaStatsIncGauge[i].fillAmount = 0f;
					imgCharaStatsIncGaugeEx[i].fillAmount = 0f;
				}
				// The main bar shows the current stat over the max, and the part above the max
				// goes to the Ex bar. With a max of 100, a stat of 130 gives a main fill of 1 and
				// an Ex fill of 0.3.
				float[]	gg		= new float[] { now.str, now.mag, now.vit, now.agi, now.luk };
				for( int i = 0; i < imgCharaStatsGauge.Length; i++ ){
					var	over	= (int)(gg[i] - Model.DEVIL_PARAMETER_MAX );
					imgCharaStatsGauge[i].fillAmount = Mathf.Clamp( gg[i] / Model.DEVIL_PARAMETER_MAX, 0.011f, 1f );	// 0だと右端ゲージが出てたので。。。
					if( 0 < over ){
						imgCharaStatsGaugeEx[i].fillAmount = Mathf.Clamp( over / Model.DEVIL_PARAMETER_MAX, 0.011f, 1f );
					}else{
						imgCharaStatsGaugeEx[i].fillAmount = 0f;
					}
				}
				int[] whs = new int[] { post.str, post.mag, post.vit, post.agi, post.luk };
				for( int i = 0; i < txtCharaStats.Length; i++ ){
					txtCharaStats[i].text = whs[i].ToString();
				}
				// The increase texts show post minus current for each of the five stats.
				int[] whsIns = new int[] { post.str-now.str, post.mag-now.mag, post.vit-now.vit, post.agi-now.agi, post.luk-now.luk };
				for( int i = 0; i < txtCharaStatsInc.Length; i++ ){
					txtCharaStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", whsIns[i].ToString());
				}
				int[] whsIn2 = new int[] { post.str-now.str, post.mag-now.mag, post.vit-now.vit, post.agi-now.agi, post.luk-now.luk };
				float[]	ratio	= new float[] { now.str, now.mag, now.vit, now.agi, now.luk };
				// Only stats that rise get increase bars. value is where the current bar ends in
				// its own lap. With max 100, current 90 and increase 18, the increase bar fills
				// 0.1 and the Ex bar takes the 8 that passes the max, 0.08.
				for( int i = 0; i < imgCharaStatsIncGauge.Length; ++i )
				{
					if( whsIn2[i] > 0 ){
						int	value = 0;
						if( ratio[i] > Model.DEVIL_PARAMETER_MAX ){
							// 最大値に到達してる
							value = ((int)ratio[i] - (int)Model.DEVIL_PARAMETER_MAX);
						}else{
							// 最大値を超えてない
							value = (int)ratio[i];
						}
						var	val = value + whsIn2[i];
						if( val > Model.DEVIL_PARAMETER_MAX ){
							imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp( ( Model.DEVIL_PARAMETER_MAX - value ) / Model.DEVIL_PARAMETER_MAX, 0.011f, 1f );
							var	excVal = val - (int)Model.DEVIL_PARAMETER_MAX;
							imgCharaStatsIncGaugeEx[i].fillAmount = Mathf.Clamp( excVal / Model.DEVIL_PARAMETER_MAX, 0.011f, 1f );
						}else{
							imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp( whsIn2[i] / Model.DEVIL_PARAMETER_MAX, 0.011f, 1f );
							imgCharaStatsIncGaugeEx[i].fillAmount = 0f;
						}
						// The increase bar starts where the current stat ends. The Ex bar stays at
						// the bar's origin because it shows the part past the max.
						imgCharaStatsIncGauge[i].rectTransform.localPosition	= orgCharaStatsIncGaugePos[i] + vecMove * (value / Model.DEVIL_PARAMETER_MAX);
						imgCharaStatsIncGaugeEx[i].rectTransform.localPosition	= orgCharaStatsIncGaugePos[i] + vecMove * 0;
					}else{
						imgCharaStatsIncGauge[i].fillAmount = 0f;
						imgCharaStatsIncGaugeEx[i].fillAmount = 0f;
					}
				}
				statusNode.gameObject.SetActive( !dispSwitch );

				// 相性セットアップ
				ObjectUtil.destroyChildren( resistNode );
				resistView	= ResistView.Create( null, resistNode, 0 );
				resistView.Refresh( devil );
				resistNode.gameObject.SetActive( !dispSwitch );

				// 切り替えボタン
				btnSwitch.gameObject.SetActive(true);

				// 必要アイテム
                if (items != null) {
                    foreach (var item in items)
                    {
                        if(item != null) Destroy(item.gameObject);
                    }
                    items = null;
                }

                items = new ItemView[devil.BD.awake_items.Length];
                for (int i = 0; i < devil.BD.awake_items.Length; i++)
                {
                    var s = devil.BD.awake_items[i];
                    items[i] = ItemView.Create(s.id, s.num, itemRoot[i], model_.isAwakenTutorial);
                    items[i].onClickIcon = OnClickItem;
                }

                txtHP.text				= devil.hp.ToString();
                
				// Picking a base during the awaken tutorial starts drama 1.
				if( model_.isAwakenTutorial ){
					OnTutorialStart(1);
				}

			}else{

				if( onClick ){
					if( !devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_stay" ) ) return false;
				}

				// The base is cleared, and the panels go back to the placeholder texture and empty
				// texts.
				model_.base_devil	= devil;
				imgBaseDevil.texture= texDummy;
				txtBaseDevilRace.text	= string.Empty;
				txtBaseDevilName.text	= string.Empty;
				txtBaseDevilLv.text		= string.Empty;

				if( devilAnim.GetCurrentAnimatorStateInfo(0).IsName( "buildup_devil_root_stay" ) ){
					var s = "back";
					devilAnim.ResetTrigger( s );
					devilAnim.SetTrigger( s );
				}

				btnAwaken.image.material = disabledMaterial;

				skillNode.gameObject.SetActive( false );
				statusNode.gameObject.SetActive( false );
				resistNode.gameObject.SetActive( false );
				btnSwitch.gameObject.SetActive( false );

				// Required-item views are removed by clearing each root's children.
				foreach( var t in itemRoot ) ObjectUtil.destroyChildren( t );

				txtHP.text = string.Empty;
			}
			// Runs in both branches, so the base mark moves or clears on the grid.
			SelectableCheck();
			return true;
		}
		#endregion

		#region delegate
		void		OnClickDevil(SCDevil devil, IconSBtnView btn)
		{
			// Tapping the current base clears it. If the animator is not ready, nothing changes.
			if( model_.base_devil != null && model_.base_devil.uniq == devil.uniq ){
				var okay = SetBase( null, true );	// 素材悪魔を未設定へ戻す
				if( !okay ) return;
				// 素材用悪魔を再作成する				
				var devils = model_.Devils;
				// A base shown only because CreateDevils added it is missing from model_.Devils,
				// so the list is rebuilt to drop that extra entry.
				if( !Array.Exists( devils, T=>T.uniq == btn.Devil.uniq) ) RefreshDevils( CreateDevils( devils ) );
            }else{
				SetBase( devil, true );				// 素材悪魔に設定
			}
		}
		/// <summary>
		/// The release effect is hidden only when a listener exists, because Restart shows it again
		/// on return.
		/// </summary>
		void OnLongPressDevil( SCDevil dv ){ if( onLongPressDevil != null){ SetAwakeSkillEffectActive( false ); onLongPressDevil( dv ); } }
		void OnClickFilter  (){ if( onClickFilter   != null ) onClickFilter();		}
		void OnClickBack    (){ if( onClickBack     != null ) onClickBack();		}
		/// <summary>
		/// Needs a base that passes AwakenEnable before the uniq goes out. Otherwise a fly-text
		/// message names the failed check.
		/// </summary>
		void OnClickAwaken  (){
			if( model_.base_devil == null ) {
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_select_base" ) );
				return;
			}
			if( model_.AwakenEnable( model_.base_devil ) ){
				if( onClickAwaken != null ) onClickAwaken( model_.base_devil.uniq );
			}else{
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_ng" ) );
			}
		}
		/// <summary>
		/// Needs a base and at least one scroll. Otherwise a fly-text message is shown and nothing
		/// goes out.
		/// </summary>
		void OnClickAwakenScroll(){
			if( model_.base_devil == null ) {
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_select_base" ) );
				return;
			}
			if( 0 < model_.scrollNum ) {
				if( onClickAwakenItem != null ) onClickAwakenItem( model_.base_devil.uniq );
			} else {
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "awaken_no_secret_item" ) );
			}
		}
		/// <summary>
		/// スキル<->ステータス切り替え
		/// </summary>
		public void	OnClickSwitch()
		{
			// The newly visible panels restart their animations, so each switch replays the entry
			// motion.
			dispSwitch	= !dispSwitch;

			if( dispSwitch ){
				skillNode.gameObject.SetActive( true );
				statusNode.gameObject.SetActive( false );
				resistNode.gameObject.SetActive( false );
				skillView.RestartAnimAwaken( true );
			}else{
				skillNode.gameObject.SetActive( false );
				statusNode.gameObject.SetActive( true );
				resistNode.gameObject.SetActive( true );
				statusView.Restart();
				resistView.Restart();
			}
		}

		void OnClickSkill(SCSkill skill,bool is_awk) { if (onClickSkill != null) onClickSkill(skill, is_awk); }
		void OnClickItem(SCPrize prize) { if (onClickItem != null) onClickItem(prize); }
		#endregion
		#region チュートリアル
		void OnTutorialStart(int idx)
		{
			// The drama tag is idx+1 padded to three digits, so idx 1 gives "002".
			var tag = string.Format( "{0:D3}", idx+1 );
			if( model_.isAwakenTutorial ) OnTutorialDramaStart( idx );
			ViewOnDrama.Create( 
				model_.igt, 
				tag, 
				( bool is_skip ) => OnTutorialEnd( idx ), 
				( _tag )         => OnTutorialTap( idx,_tag),
				null,
				false,
				TALVORA.uGUI.Layer.Overlay,
				false );
		}

		void OnTutorialTap( int idx, string tag )
		{
			InvokeDramaTap( idx, tag );
		}

		/// <summary>
		/// In the no-item tutorial, ending any drama ends the in-game tutorial. Otherwise drama 0
		/// leads to drama 1, and drama 1 ends the chain.
		/// </summary>
		void	OnTutorialEnd( int idx )
		{
			OnDramaEnd( idx );
            if( model_.isNoItemTutorial ){
                TutorialDramaConnect.InGameTutorialEnd( model_.igt.id, false );	
			}else
			if( idx < 1 ) OnTutorialStart( idx+1 );
        }
		#endregion
	}
}
