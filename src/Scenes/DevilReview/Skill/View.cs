/*
 * A dialog that lists the skill ranking, with a title and a single Close button. It makes one
 * ItemView per skill under the content root. Closing raises onClosed, and a tap on any row raises
 * onClick with that row's skill.
 */
using UnityEngine;

using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;
using Dialog = Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.DevilReview.Skill
{
	public class View : Common.UI.Dialog.View
	{
		public System.Action onClosed;//閉じるリクエスト
		public System.Action<SCSkillRank> onClick;
		[SerializeField] private Transform trsContentRoot = null;
		
		public static View Create(SCSkillRank[] skills)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/DevilReview/Skill/skill_ui", null, "devil_review_skill", null, TALVORA.uGUI.Layer.Overlay, true);
			view.Setup(skills);
			return view;
		}
		
		private void Setup(SCSkillRank[] skills)
		{
			Setup(TALVORA.Text.Manager.GetText("devil_review_skill_ranking_title"), null, (i) => {
				if (this.onClosed != null)
				{
					this.onClosed();
				}
			}, size: Common.UI.Dialog.Size.None, buttons: new Button[] { Button.Close });
			// Rows are created in array order. When the array comes from Model.Skills, that order
			// is ascending rank.
			for (int i = 0; i < skills.Length; i++) {
				var itemView = ItemView.Create(skills[i], this.trsContentRoot);
				itemView.onClick = (_skill) => {
					if (this.onClick != null) {
						this.onClick(_skill);
					}
				};
			
			}
		}
	}
}
