/*
 * Lists the rewards for one park level in an overlay. Setup adds a back button that calls onBack,
 * builds the entries and plays the entry animation. Common rewards come from the first area's
 * quests at that level: one for the first quest, then one for each group of separation quests
 * after it, one per commonRoot slot. Boss rewards come from each area's last quest when that quest
 * is at the level and has a devil.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Park
        {
			public class DropListView : MonoBehaviour
			{
				/// <summary>
				/// The number of quests grouped under each common reward slot after the first.
				/// </summary>
				public const int separation = 4;
				public Action onBack;
				[SerializeField]
				private Animator anim;
				[SerializeField]
				private Transform[] commonRoot;
								
				[SerializeField]
				private Transform dropRoot;

				public DropListView()
				{
				}

				public static DropListView Create(Http.Park.SCParkArea[] areas, int level) 
				{
					var view = Sys.UI.Manager.Create<DropListView>("Prefabs/Park/" + "park_drop_list", null, "park_quest", null, TALVORA.uGUI.Layer.Overlay);
					view.Setup(areas, level);
					return view;
				}

				private void Setup(Http.Park.SCParkArea[] areas, int level)
				{
					var btn_back = Common.UI.ButtonBack.Create(transform);
					btn_back.onClick = () =>
					{
						if (onBack != null) { 
							onBack(); 
						}
					};

					CreateItems(areas, level);

					anim.SetTrigger("entry");
				}

				// 報酬を生成
				private void CreateItems(Http.Park.SCParkArea[] areas, int lv)
				{
					// エリアが一つもない場合はreturn
					if (areas.Length < 1) {
						return;
					}
					// レベルごとに抽出
					var quests = areas[0].quests.Where(T => T.level == lv).ToArray();
					// Fewer than two quests at this level means there are no stage rewards to
					// list.
					if (quests.Length < 2) {
						// 存在しない報酬情報は存在しないので終了
						return;
					}
					// 共通ドロップ作成
					{
						// エリア全体
						SetDropItem(TALVORA.Text.Manager.GetText("park_drop_each_area") + "\n" + quests[0].name, "", quests[0].clear_reward, commonRoot[0]);
						// 各ステージ
						for (int i = 1; i < commonRoot.Length; i++)
						{
							// With separation 4, i=1 gives index 1 and the range 1 to 4, and i=2
							// gives index 5 and the range 5 to 8. The label shows the group's
							// first and last quest, and the reward is the first quest's.
							var index = 1 + ((i - 1) * separation);
							SetDropItem(TALVORA.Text.Manager.GetText("park_drop_each_area") + "\n" +  quests[index].name, quests[index + separation - 1].name, quests[index].clear_reward, commonRoot[i]);
						}
					}
					// BOSSドロップ作成
					{
						foreach (var area in areas)
						{
							if (area == null) {
								continue;
							}
							if (area.quests == null) {
								continue;
							}
							// The last non-null quest stands for the area's boss; it is listed
							// only if it matches the level and has a devil.
							var quest = Array.FindLast(area.quests, T => T != null);
							if (quest.level != lv) {
								continue;
							}
							if (quest.devil == null) {
								continue;
							}

							var area_name = area.name;
							var quest_name = quest.name;
							var prize = quest.clear_reward;
							DropItemView.Create(area_name, quest_name, prize, dropRoot, DropItemView.Type.BossItem);
						}
					}
				}

				private void SetDropItem(string start_name, string end_name, Http.Prize.SCPrize prize, Transform trs)
                {
					if(prize == null) {
						return;
					}
					var name = start_name;
					// With an end name the label becomes the localized "game_range" of start and
					// end; an empty end keeps the start name alone.
					if (string.IsNullOrEmpty(end_name) == false)
					{
						name = TALVORA.Text.Manager.GetText("game_range", start_name, end_name);
					}
					DropItemView.Create(name, string.Empty, prize, trs, DropItemView.Type.CommonItem);
				}
			}
		}
	}
}
