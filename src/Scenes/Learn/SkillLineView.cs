/*
 * Shows one row of up to NUM skills from the skill array, starting at idx. Each slot keeps one
 * cached active view and one cached passive view; the view matching the skill's type is shown and
 * the other is hidden. Slots past the end of the array are hidden and their point text is cleared.
 * Clicks and long presses on an icon are passed on through onClick and onLongPress with the skill
 * they show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Learn {
	public class SkillLineView : MonoBehaviour {
		public Text[] PointText { get { return this.trsPnts; } }
		[SerializeField] private Transform[] trsSkillArray = null;
		[SerializeField] private Transform[] trsIcons		= null;
		[SerializeField] private Text[] trsPnts		= null;
		public const int NUM = 4;
		/// <summary>
		/// Per-slot caches, filled lazily the first time a slot needs a view of that type and
		/// reused by later Setup calls.
		/// </summary>
		private SkillItemView[] icons_active = new SkillItemView[NUM];
		private SkillItemView[] icons_passive = new SkillItemView[NUM];

		/// <summary>
		/// Example: with six skills and idx 4, slots 0 and 1 show skills 4 and 5, and slots 2 and 3
		/// are hidden.
		/// </summary>
		public void Setup(Http.DevilSkill.SCBD[] skills, int idx, Http.Item.SCDevilItem[] skillCards) {
			for (int i=0; i<NUM; ++i) {
				var j = i + idx;
				if (skills.Length <= j) {
					//表示なし
					if (this.icons_active[i] != null) {
						this.icons_active[i].gameObject.SetActive(false);
					}
					if (this.icons_passive[i] != null) {
						this.icons_passive[i].gameObject.SetActive(false);
					}
					this.trsIcons[i].gameObject.SetActive(false);
					this.trsPnts[i].text = "";
				}
				else {
					SkillItemView[] iconS = null;
					SkillItemView[] iconO = null;
					// Any type other than ACTIVE, including unknown ones, uses the passive view.
					switch (SkillItemView.GetSkillType(skills[j], false)) {
						case SkillItemView.SkillType.ACTIVE:
							iconS = this.icons_active;
							iconO = this.icons_passive;
							break;
						case SkillItemView.SkillType.PASSIVE:
						default:
							iconS = this.icons_passive;
							iconO = this.icons_active;
							break;
					}

					if (iconO[i] != null) {
						iconO[i].gameObject.SetActive(false);
					}
					// True only when a card whose value matches the skill id has num above 0; with
					// no match the null count compares false.
					var hasSkillCard = 0 < System.Array.Find<Http.Item.SCDevilItem>(skillCards, T=>T.value==skills[j].id)?.num;
					if (iconS[i] != null) {
						Utility.ObjectUtil.setParent(iconS[i].GetComponent<RectTransform>(), trsSkillArray[i]);
						iconS[i].gameObject.SetActive(true);
						iconS[i].Setup(null, skills[j], 0, false, false, false, "entry", true, false, false, hasSkillCard);
					}
					else {
						iconS[i] = SkillItemView.Create(null, skills[j], 0, false, false, false, false, trsSkillArray[i], "entry", true, false, hasSkillCard);
					}
					this.trsIcons[i].gameObject.SetActive(true);
					this.trsPnts[i].text = skills[j].cap_pt.ToString();
					var tmp = iconS[i];
					// Handlers are assigned, not added, so a reused view points only at its latest
					// skill; j is declared inside the loop, so each closure keeps its own index.
					iconS[i].onClick = (k, is_awk)=> {
						this.onClick?.Invoke(skills[j], tmp);
					};
					iconS[i].onLongPress = (k, is_awk)=> {
						this.onLongPress?.Invoke(skills[j]);
					};
				}
			}
		}

		public System.Action<Http.DevilSkill.SCBD, SkillItemView> onClick = null;
		public System.Action<Http.DevilSkill.SCBD> onLongPress = null;
	}
}
