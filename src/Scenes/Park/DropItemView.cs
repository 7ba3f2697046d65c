/*
 * Shows one reward entry in the park drop list: a prize icon under icon_root, the area and quest
 * labels, and the prize name. The Type decides the prefab, so CommonItem uses the shared-drop
 * layout and BossItem uses the boss layout. The "park_drop" group name is used both for the view
 * and for the prize icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class DropItemView : MonoBehaviour
			{
				public enum Type
				{
					CommonItem = 0,
					BossItem = 1
				}

				// ======== Inspector 参照 ========
				[SerializeField]
				private Transform icon_root;
				[SerializeField]
				private Text area_txt;
				[SerializeField]
				private Text quest_txt;
				[SerializeField]
				private Text prize_txt;

				public DropItemView()
				{
				}

				public static DropItemView Create(string area_name, string quest_name, Http.Prize.SCPrize prize, Transform root, Type type)
				{
					string path = 
						type == Type.CommonItem ? "Prefabs/Park/" + "park_drop_common_item" :
						"Prefabs/Park/" + "park_drop_item";
					var view = Sys.UI.Manager.Create<DropItemView>(path, root, "park_drop", null, TALVORA.uGUI.Layer.UI, false);
					view.Setup(area_name, quest_name, prize);
					return null;
				}

				private void Setup(string area, string quest, Http.Prize.SCPrize prize)
				{
					// The area label is optional in the prefab; the quest label is not.
					if (area_txt != null)
					{
						area_txt.text = area;
					}
					quest_txt.text = quest;
					new Game.Prize.Control(prize, icon_root, "park_drop");
					string name;
					// The prize name is written only when PrizeToName finds one; otherwise the
					// text keeps what the prefab holds.
					if(Common.Context.PrizeToName(prize, out name) == true)
                    {
						prize_txt.text = name;
                    }
				}
			}
		}
	}
}
