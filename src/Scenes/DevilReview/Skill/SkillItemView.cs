/*
 * Shows one skill card, choosing the active or passive prefab from the skill definition. Setup
 * first hides every optional field, then turns back on only what the definition calls for: the
 * attribute, the target, the cost, or the passive label. Taps are reported with the SCSkillRank
 * that was given to Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;

namespace Peltevex.Scenes.DevilReview.Skill
{
	public class SkillItemView : MonoBehaviour
	{
		private const string PrefabRoot = "Prefabs/DevilReview/Skill/";
		private const string ActivePrefabName = "review_skill_active";
		private const string PassivePrefabName = "review_skill_apassive";
		
		[SerializeField] private Text textSkillName_;
		[SerializeField] private Text textHPCostType_;
		[SerializeField] private Text textHPCost_;
		[SerializeField] private Text textMPCostType_;
		[SerializeField] private Text textMPCost_;
		[SerializeField] private RawImage rawImageAttrIcon_;
		[SerializeField] private Image rawImageTargetIcon_;
		[SerializeField] private Text textAttr_;
		[SerializeField] private Text textTarget_;
		[SerializeField] private Text textPassive_;
		[SerializeField] private Button btnSkill;
		[SerializeField] private Sprite spriteSingleTarget_;
		[SerializeField] private Sprite spriteRandomTarget_;
		[SerializeField] private Sprite spriteAllTarget_;
		
		private SCSkillRank scSkillRanking_;
		
		public Action<SCSkillRank> OnSkillTapped { get; set; }
		
		/// <summary>
		/// The definition decides the prefab. Active is checked first, so a definition with both
		/// active and passive gets the active prefab. With neither, no view is made and null is
		/// returned.
		/// </summary>
		public static SkillItemView Create(SCSkillRank skill, Transform root)
		{
			string prefab_name = string.Empty;
			var skillDef = Context.FindDevilSkill(skill.id);
			if (skillDef.active != null)
			{
				prefab_name = ActivePrefabName;
			}
			else if (skillDef.passive != null)
			{
				prefab_name = PassivePrefabName;
			}
			else
			{
				return null;
			}
			var view = Sys.UI.Manager.Create<SkillItemView>(PrefabRoot + prefab_name, root);
			view.Setup(skill);
			return view;
		}
		
		public void Setup(SCSkillRank skill)
		{
			this.scSkillRanking_ = skill;
			var skillDef = Context.FindDevilSkill(skill.id);
			textSkillName_.text = skillDef.name;
			if (skillDef.active != null)
			{
				// Every optional element is reset to hidden first, so running Setup again on the
				// same view does not leave stale icons or costs showing. The attribute icon and
				// text are then switched back on.
				rawImageAttrIcon_.texture = null;
				rawImageAttrIcon_.gameObject.SetActive(false);
				rawImageTargetIcon_.gameObject.SetActive(false);
				textAttr_.gameObject.SetActive(false);
				textTarget_.gameObject.SetActive(false);
				textHPCost_.enabled = false;
				textHPCostType_.enabled = false;
				textMPCost_.enabled = false;
				textMPCostType_.enabled = false;

				var active = skillDef.active;
				rawImageAttrIcon_.gameObject.SetActive(true);
				textAttr_.gameObject.SetActive(true);

				ImageLoader.Request(rawImageAttrIcon_, Static.GetImageFilePath(Static.Icon.Skill, skillDef.img));
				textAttr_.text = Context.FindSkillAttr(active.attr);

				// The target icon and text appear only for types 1 and 2. Other types keep them
				// hidden. Targets 0/3 map to single, 1/4 to all and 2/5 to random. Any other
				// target value shows the elements but leaves their previous sprite and text.
				if (active.type == 1 || active.type == 2) {
					//単体(0・3)・全体(1・4)・ランダム全体(2・5)
					rawImageTargetIcon_.gameObject.SetActive(true);
					textTarget_.gameObject.SetActive(true);

					switch (active.target) {
					case 0:
					case 3:
							rawImageTargetIcon_.sprite = spriteSingleTarget_;
							textTarget_.text = TALVORA.Text.Manager.GetText("devil_skill_target_single");
							break;
					case 2:
					case 5:
							rawImageTargetIcon_.sprite = spriteRandomTarget_;
							textTarget_.text = TALVORA.Text.Manager.GetText("devil_skill_target_random");
							break;
					case 1:
					case 4:
							rawImageTargetIcon_.sprite = spriteAllTarget_;
							textTarget_.text = TALVORA.Text.Manager.GetText("devil_skill_target_all");
							break;
					}
				}

				//4(HP%消費)、2(HP消費)、3(MP%消費)、1(MP消費)
				switch (active.cost_type) {
				// Percent costs (4 and 3) show only the HP or MP label. Fixed costs (2 and 1) also
				// show active.cost, so cost_type 1 with cost 12 shows the MP label and "12". Any
				// other cost_type keeps all four cost texts hidden from the reset above.
				case 4://HP消費(%)
						textHPCostType_.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
						textHPCostType_.enabled = true;
						break;
				case 2://HP消費(固定値)
						textHPCostType_.text = TALVORA.Text.Manager.GetText("skill_consume_hp");
						textHPCost_.text = active.cost.ToString();
						textHPCostType_.enabled = true;
						textHPCost_.enabled = true;
						break;
				case 3://MP消費(%)
						textMPCostType_.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
						textMPCostType_.enabled = true;
						break;
				case 1://MP消費(固定値)
						textMPCostType_.text = TALVORA.Text.Manager.GetText("skill_consume_mp");
						textMPCost_.text = active.cost.ToString();
						textMPCostType_.enabled = true;
						textMPCost_.enabled = true;
						break;
				}
			}
			else if (skillDef.passive != null)
			{
				textPassive_.text = TALVORA.Text.Manager.GetText("devil_skill_passive");
			}
			
			// Old listeners are removed so repeated Setup calls do not stack taps. OnSkillTapped
			// is read at tap time, so a handler assigned after Create, as ItemView does, still
			// receives the tap.
			btnSkill.onClick.RemoveAllListeners();
			btnSkill.onClick.AddListener(() => {
				if (OnSkillTapped != null)
				{
					OnSkillTapped(scSkillRanking_);
				}
			});
		}
		#region Play
		private void Awake()
		{
		}
		
		private void Start()
		{
		}
		
		private void Update()
		{
		}
		#endregion
		private void OnDestroy()
		{
		}
	}
}
