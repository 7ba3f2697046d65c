/*
 * Builds one row of the skill ranking: it shows the rank and percentage, places a SkillItemView
 * under the skill root, and passes that view's taps on through onClick.
 */
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview.Skill {
	public class ItemView : MonoBehaviour {
		public System.Action<SCSkillRank> onClick;
		[SerializeField] private Text textRank_;
		[SerializeField] private Text textRatio_;
		[SerializeField] private GameObject gameObjSkillRoot_;
		
		public static ItemView Create(SCSkillRank skill, Transform root) {
			var view = Sys.UI.Manager.Create<ItemView>("Prefabs/DevilReview/Skill/skill_item", root);
			view.Setup(skill);
			return view;
		}
		
		private void Setup(SCSkillRank skill) {
			textRank_.text = skill.rank.ToString();
			textRatio_.text = skill.percent + "%";
			var itemView = SkillItemView.Create(skill, gameObjSkillRoot_.transform);
			// SkillItemView.Create returns null for a skill that is neither active nor passive.
			// The row then shows only the rank and the percent.
			if (itemView != null) itemView.OnSkillTapped = (scSkillRank) => {
				if (this.onClick != null) {
					this.onClick(scSkillRank);
				}
			};
		}
	}
}
