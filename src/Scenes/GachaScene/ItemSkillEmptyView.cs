/*
 * A gacha result slot that either shows one skill card or stays empty. Create instantiates the
 * prefab and builds a SkillItemView under trs_skill_root. CreateEmpty only instantiates the
 * prefab. Taps and long presses both report the skill and its index through onSkill.
 */
using UnityEngine;


namespace Peltevex.Scenes.GachaScene{
	public class ItemSkillEmptyView : MonoBehaviour {
		public System.Action<Http.DevilSkill.SCSkill, int> onSkill;

    public System.Action<int> onAnimFinish;	// アニメーションが終わった時に呼ばれる


		[SerializeField] private Transform trs_skill_root;

		Peltevex.Game.Devil.SkillItemView skillItemView;

		public static ItemSkillEmptyView Create(Peltevex.Http.DevilSkill.SCSkill skl, int skill_idx, bool is_base_learn, bool is_learning, Transform parent){
			var view = Peltevex.Sys.UI.Manager.Create<ItemSkillEmptyView>("Prefabs/GachaScene/gacha_result_empty_item", parent);
			view.Setup( skl, skill_idx, is_base_learn, is_learning );
			return view;
		}

		public static ItemSkillEmptyView CreateEmpty( Transform parent ){
			var view = Peltevex.Sys.UI.Manager.Create<ItemSkillEmptyView>("Prefabs/GachaScene/gacha_result_empty_item", parent);
			return view;
		}

		/// <summary>
		/// Returns null for slots made with CreateEmpty.
		/// </summary>
		public Peltevex.Game.Devil.SkillItemView GetSkillItemView(){
			return skillItemView;
		}

		void Setup( Http.DevilSkill.SCSkill skl, int skill_idx, bool is_base_learn, bool is_learning ){
			// The handlers below capture this copy and report it in place of the index that
			// SkillItemView passes in.
			int skill_idx_2 = skill_idx;
			skillItemView = Peltevex.Game.Devil.SkillItemView.Create(skl, null, skill_idx, false, is_base_learn, is_learning, false,
				                                           trs_skill_root, null, false
				                                          );


			//長押し、クリックは詳細モーダルを開く
			skillItemView.onLongPress = delegate(int __idx, bool is_awk) {
				if( onSkill != null ) onSkill(skl, skill_idx_2);
			};
			skillItemView.onClick = delegate(int __idx, bool is_awk) {
				if( onSkill != null ) onSkill(skl, skill_idx_2);
			};

		}
	}
}
