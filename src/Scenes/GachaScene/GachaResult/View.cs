/*
 * Builds the gacha result UI. Create chooses a layout and prefab from gacha_category and whether
 * any devil has a premium skill. Setup wires the skip button, fills cells for that layout and
 * starts the "entry" animation. Cell callbacks are forwarded to onLongPressDevil and
 * onLongPressSkill, which Control assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.GachaScene.GachaResult{
	public class View : Peltevex.Utility.MVC.View
	{
		public System.Action onClick;
		public System.Action<Http.Gacha.SCGachaExecDevil, int> onLongPressDevil;
		public System.Action<Http.DevilSkill.SCSkill, bool> onLongPressSkill;
		enum Layout : int {
			DEVIL_ONLY=0,
			PREMIUM_SCROLL=1,
			PREMIUM_FIXED=2,
			SKILL_CARD=3,
		}

		[System.Serializable]
		public class Scroll{
			public Transform trsContent;
		}

		//================================================================================

		[SerializeField] private Button btn;
		[SerializeField] private Animator anim;
		/// <summary>
		/// Per-slot parents indexed by devil index, so the fixed and devil-only layouts need at
		/// least as many slots as devils.
		/// </summary>
		[SerializeField] private Transform[] trs_devils;
		[SerializeField] private Scroll scr;

		ItemDevilView[] itemViews;

		//================================================================================

		public static View Create(Model model){

			string assetBase = "Prefabs/GachaScene/";
			
			// Every branch below overwrites this default.
			Layout layout = Layout.PREMIUM_SCROLL;
			
			// Category 1 uses the scrolling list when any devil has a premium skill, otherwise the
			// fixed grid. Category 4 uses the fixed prefab as the skill card layout. Any other
			// category gets plain devil icons.
			if( model.gacha_category == 1 ){
				//普通のガチャ
				if( HasPremiumSkillWithDevils(model.devils) ){
					layout = Layout.PREMIUM_SCROLL;
					assetBase += "gacha_10exec_premier_result_list_ui";
				}
				else {
					layout = Layout.PREMIUM_FIXED;
					assetBase += "gacha_10exec_premier_result_ui";
				}
			}
			else if( model.gacha_category == 4 ){
				layout = Layout.SKILL_CARD;
				assetBase += "gacha_10exec_premier_result_ui";
			}
			else {
				//デビルガチャ等
				layout = Layout.DEVIL_ONLY;
				assetBase += "gacha_10exec_prize_result_ui";
			}
			
			var view = Sys.UI.Manager.Create<View>(assetBase, null, "gacha_result");
			view.Setup(model, layout);

			return view;
		}

		/// <summary>
		/// Returns true at the first devil with a premium skill. A null array gives false.
		/// </summary>
		public static bool HasPremiumSkillWithDevils( Http.Gacha.SCGachaExecDevil[] devils ){
			if(devils == null) return false;
			foreach( Http.Gacha.SCGachaExecDevil de in devils ){
				if( de.HasPremiumSkill() ) return true;
			}
			return false;
		}

		public void OnOut(){
			anim.SetTrigger("out");
		}

		public void TutorialSet(){
			// itemViews is left empty for DEVIL_ONLY, so the first cell is checked as well.
			if (itemViews.Length > 0 && itemViews[0] != null)
				itemViews[0].TutorialSet();
		}

		/// <summary>
		/// Forwards to the first cell without a null check on it.
		/// </summary>
		public void SetTutorialSkillCard(bool isSet)
		{
			if (itemViews.Length > 0) 
			itemViews[0].SetTutorialSkillCard(isSet);
		}

		void Setup(Model model, Layout layout){
			// The button raises onClick, which Control uses to skip to Term.
			btn.onClick.AddListener(delegate {
				if( onClick != null ) onClick();
			});
			switch(layout){
			case Layout.DEVIL_ONLY:
				SetupDevilsOnly(model);
				break;
			case Layout.PREMIUM_FIXED:
				SetupPremiumFixed(model);
				break;
			case Layout.PREMIUM_SCROLL:
				SetupPremiumScroll(model);
				break;
			case Layout.SKILL_CARD:
				SetupPremiumFixed(model);
				break;
			}

			//実施
			anim.SetTrigger ("entry");
		}

		/// <summary>
		/// Creates plain icons only. itemViews gets the right length, but every entry stays null.
		/// </summary>
		void SetupDevilsOnly(Model model){
			itemViews = new ItemDevilView[model.devils.Length];
			for(int i = 0; i < model.devils.Length; ++i){
				var devil = model.devils[i];
				SetupDevilNormal( devil, i );
			}
		}
		void SetupDevilNormal(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx){
			var icon = Peltevex.Game.Devil.IconSBtnView.Create(devil, trs_devils[idx]);
			// Only clicks are wired. The forwarded value is the captured exec devil, not the
			// icon's argument.
			icon.onClick = delegate(Http.Devil.SCDevil _devil) {
				if( onLongPressDevil != null ) onLongPressDevil(devil, idx);
			};
		}

		void SetupPremiumFixed(Model model){
			itemViews = new ItemDevilView[model.devils.Length];
			for( int i = 0; i < model.devils.Length; ++i ){
				var devil = model.devils[i];
				SetupDevilPremiumFixed( devil, i, model );
			}
		}

		void SetupDevilPremiumFixed(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx, Model model){

			// Each fixed cell goes into its own slot, with skills shown.
			var itemView = ItemDevilView.Create(devil, idx, false, true, model.gacha_category, trs_devils[idx], group:"gacha_result");
			itemViews[idx] = itemView;

			// Every animation event from a cell plays the same sound effect.
			itemView.onAnimEvent = delegate(int d) {
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GCH_ADD_SKL_ANM02);
			};
			// Forwards the captured exec devil, because the view's callback takes SCGachaExecDevil
			// while the cell supplies SCDevil.
			itemView.onLongPressDevil = delegate(Http.Devil.SCDevil _devil, int _idx) {
				if( onLongPressDevil != null ) onLongPressDevil(devil, _idx);
			};
			itemView.onLongPressSkill = delegate(Http.DevilSkill.SCSkill _skill, bool is_awk) {
				if( onLongPressSkill != null ) onLongPressSkill(_skill, is_awk);
			};
		}

		void SetupPremiumScroll(Model model){
			itemViews = new ItemDevilView[model.devils.Length];
			for( int i = 0; i < model.devils.Length; ++i ){
				var devil = model.devils[i];
				SetupDevilPremiumScroll(devil, i, model);
			}
		}

		void SetupDevilPremiumScroll(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx, Model model){

			// Scroll cells all share the scroll content parent and use the list prefab.
			var itemView = ItemDevilView.Create(devil, idx, true, true, model.gacha_category, scr.trsContent, group:"gacha_result");
			itemViews[idx] = itemView;

			itemView.onAnimEvent = delegate(int d) {
				Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GCH_ADD_SKL_ANM02);
			};
			itemView.onLongPressDevil = delegate(Http.Devil.SCDevil _devil, int _idx) {
				if( onLongPressDevil != null ) onLongPressDevil(devil, _idx);
			};
			itemView.onLongPressSkill = delegate(Http.DevilSkill.SCSkill _skill, bool is_awk) {
				if( onLongPressSkill != null ) onLongPressSkill(_skill, is_awk);
			};
		}
	}
}
