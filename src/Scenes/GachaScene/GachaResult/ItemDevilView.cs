/*
 * One cell of the gacha result list: a devil icon plus up to two skill icons, with an optional
 * number label. Create picks the list or the fixed prefab, instantiates it through the UI manager
 * and calls Setup. Setup builds the devil icon, optionally builds skill icons from the server
 * devil together with its master record, and starts the "entry" animation. Every tap and long
 * press is forwarded to onLongPressDevil or onLongPressSkill, with the devil callback also
 * receiving the cell index.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene.GachaResult{
	public class ItemDevilView : MonoBehaviour {
		[SerializeField] private Animator anim;
		[SerializeField] private Common.Animation.EventReceiver anim_event;

		//================================================================================

		[SerializeField] private Transform trs_devil;
		/// <summary>
		/// Parent for the first skill icon: the skill at index 0 for category 4, otherwise the
		/// first awakened skill.
		/// </summary>
		[SerializeField] private Transform trs_skill0;
		/// <summary>
		/// Parent for the second icon, used only when the devil has a premium skill.
		/// </summary>
		[SerializeField] private Transform trs_skill1;
		/// <summary>
		/// These two effect objects are hidden only when the devil has no premium skill.
		/// </summary>
		[SerializeField] private Transform trs_skill1_eff1;
		[SerializeField] private Transform trs_skill1_eff2;
		/// <summary>
		/// Shows the cell's 1-based position, so idx 0 is shown as number 1.
		/// </summary>
		[SerializeField] private UnityEngine.UI.Text txtNumber;

		//================================================================================

		Peltevex.Game.Devil.IconSBtnView devil_icon;
		Peltevex.Game.Devil.SkillItemView skill_icon0;
		Peltevex.Game.Devil.SkillItemView skill_icon1;
		/// <summary>
		/// Hidden only in the category 4 path.
		/// </summary>
		[SerializeField] private GameObject goLock;

		//================================================================================

		public System.Action<Http.Devil.SCDevil, int> onLongPressDevil;
		public System.Action<Http.DevilSkill.SCSkill, bool> onLongPressSkill;

		/// <summary>
		/// Forwards each integer event raised by anim_event.
		/// </summary>
		public System.Action<int> onAnimEvent;

		//================================================================================

		public static ItemDevilView Create(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx, bool layoutPremium, bool isOpenSkill, int gacha_category, UnityEngine.Transform parent, string group){
			// Both branches overwrite this initial value.
			string assetPath = "Prefabs/GachaScene/";
			if( layoutPremium ){
				assetPath = "Prefabs/GachaScene/gacha_premier_result_list_item";
			}
			else {
				assetPath = "Prefabs/GachaScene/gacha_premier_result_item";
			}

			var view = Peltevex.Sys.UI.Manager.Create<ItemDevilView>(assetPath, parent, group);
			view.Setup( devil, idx, layoutPremium, isOpenSkill, gacha_category );
			return view;
		}
        
		/// <summary>
		/// Tags the devil icon's TransformArcheType as the tutorial target. devil_icon exists only
		/// when trs_devil was set.
		/// </summary>
		public void TutorialSet()
		{
			Transform trs = devil_icon.TransformArcheType;
			trs.tag = "tutorial_tgt_node_0";
		}

		public void SetTutorialSkillCard(bool isSet)
		{
			// skill_icon0 exists only after SetupSkill has created it.
			skill_icon0.tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
		}

		void Setup(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx, bool layoutPremium, bool isOpenSkill, int gacha_category){
			if( trs_devil != null ) {
				devil_icon = Peltevex.Game.Devil.IconSBtnView.Create(devil, trs_devil);
				// idx is captured so that the callback reports this cell's position rather than
				// the icon's.
				devil_icon.onLongPress = delegate(Http.Devil.SCDevil _devil) {
					if( onLongPressDevil != null ) onLongPressDevil(_devil, idx);
				};
				devil_icon.onClick = delegate(Http.Devil.SCDevil _devil) {
					if( onLongPressDevil != null ) onLongPressDevil(_devil, idx);
				};
			}
			//なぜかガチャ結果スキル情報入っていないので、独自で取得
			if( isOpenSkill ){
				SetupSkill( devil, idx, layoutPremium, gacha_category );
			}

			if( anim_event != null ){
				anim_event.onEvent = delegate(int d) {
					if( onAnimEvent != null ) onAnimEvent(d);
				};
			}
			//アニメーション開始
			anim.SetTrigger("entry");

		}

		void SetupSkill(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx, bool layoutPremium, int gacha_category){
			// The master record supplies is_learn and is_awake. If none is found, the number label
			// and skills are skipped.
			var devil_master = Peltevex.Common.Context.FindDevil( devil.id );
			if (devil_master == null) return;

			if( txtNumber != null ){
				txtNumber.text = TALVORA.Text.Manager.GetText("gacha_result_number", idx+1 );
			}

			// Indices into devil.skl and devil_master.skl are used interchangeably, so both lists
			// are read in the same order.
			if( gacha_category == 4 ){
				if( devil_master.skl.Length == 0 ) return;
				int skill_idx = 0;
				skill_icon0 = Peltevex.Game.Devil.SkillItemView.Create(devil.skl[ skill_idx ], null, 0, false, false, devil_master.skl[ skill_idx ].is_learn, devil_master.skl[ skill_idx ].is_awake, trs_skill0, animTrigger:"entry");
				skill_icon0.onLongPress = delegate(int _idx, bool is_awk) {
					if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx ], is_awk);
				};
				skill_icon0.onClick = delegate(int _idx, bool is_awk) {
					if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx ], is_awk);
				};
			
				if( goLock != null ) goLock.SetActive(false);
			}
			else {
				//共通の処理
				int skill_idx = System.Array.FindIndex(devil_master.skl, T => T.is_awake == true);
				if (skill_idx < 0)
					return;
				
				skill_icon0 = Peltevex.Game.Devil.SkillItemView.Create(devil.skl[ skill_idx ], null, 0, false, false, devil_master.skl[ skill_idx ].is_learn, devil_master.skl[ skill_idx ].is_awake, trs_skill0, animTrigger:"entry");
				skill_icon0.onLongPress = delegate(int _idx, bool is_awk) {
					if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx ], is_awk);
				};
				skill_icon0.onClick = delegate(int _idx, bool is_awk) {
					if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx ], is_awk);
				};
			
				
				if( devil.HasPremiumSkill() ){
					int skill_idx2 = devil.GetPremiumSkillIndex();
					// A negative premium index returns here, leaving the second-slot effects
					// visible.
					if( skill_idx2 < 0 ) return;
					skill_icon1 = Peltevex.Game.Devil.SkillItemView.Create( devil.skl[ skill_idx2 ], null, 0, false, true, devil_master.skl[ skill_idx2 ].is_learn, devil_master.skl[ skill_idx2 ].is_awake, trs_skill1, animTrigger:"entry");
					skill_icon1.onLongPress = delegate(int _idx, bool is_awk) {
						if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx2 ], is_awk);
					};
					skill_icon1.onClick = delegate(int _idx, bool is_awk) {
						if( onLongPressSkill != null ) onLongPressSkill(devil.skl[ skill_idx2 ], is_awk);
					};
				}
				else {
					//ないので消しておく
					if( trs_skill1_eff1 != null ) trs_skill1_eff1.gameObject.SetActive(false);
					if( trs_skill1_eff2 != null ) trs_skill1_eff2.gameObject.SetActive(false);
				}
			}
		}
	}
}
