/*
 * Shows one stage as a row of floor slots. The row's prefab is picked by the number of floors,
 * each floor gets a FloorItemView in its slot, and floor and item clicks are passed up to the
 * row's callbacks. Refresh reuses the floor views already created, so a recycled row can show a
 * different stage.
 */
using System;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using UnityEngine;
using Peltevex.Http.Prize;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class StageItemView : MonoBehaviour
	{
		public Action onInfo = null;
		public Action<int> onBattle = null;
		public Action<SCPrize> onItem = null;

		[SerializeField]
		UnityEngine.Animator anim;
		[SerializeField]
		UnityEngine.UI.Button btnInfo;
		[SerializeField]
		Transform[] floorRoot;
		[SerializeField]
		UnityEngine.UI.Text stgName;
		FloorItemView[] floorView;

		#region Creator
		public static StageItemView Create(SCStage stage, int idx, int max, int now, bool enabled, Transform root)
		{
			// The prefab is picked by floor count: 1 floor gives index 0 ("line_one") and 5 floors
			// give index 4. A count of 0 or more than 5 falls outside path.
			int num = stage.floors.Length - 1;
			string[] path = new string[]{
				"Prefabs/Dungeon/Floor/dungeon_stage_item_line_one",
				"Prefabs/Dungeon/Floor/dungeon_stage_item_line_two",
				"Prefabs/Dungeon/Floor/dungeon_stage_item_line_three",
				"Prefabs/Dungeon/Floor/dungeon_stage_item_line_four",
				"Prefabs/Dungeon/Floor/dungeon_stage_item_line_five",
			};
			StageItemView view = Peltevex.Sys.UI.Manager.Create<StageItemView>(path[num],
				root);
			view.Setup(stage, idx, max, now, enabled);
			return view;
		}
		#endregion Creator

		public GameObject TutorialPos()
		{
			// Tutorial targets use the battle button of the first floor slot.
			return floorRoot[0].GetComponentInChildren<FloorItemView>().TutorialPos();
		}

		public void Setup(SCStage stage, int idx, int max, int now_floor, bool enabled)
		{
			Refresh(stage, idx, max, now_floor, enabled);
			anim.SetTrigger("entry");
		}
		public void Refresh(SCStage stage, int idx, int max, int now_floor, bool enabled)
		{
			// Listeners are cleared so that a recycled row calls onInfo only once per click.
			btnInfo.onClick.RemoveAllListeners();
			btnInfo.onClick.AddListener(() =>
			                            {
				                            if (onInfo != null)
				                            {
					                            onInfo();
				                            }
			                            });
			if (floorView == null)
			{
				// The array is sized by the row's floor slots, so a recycled row can show a stage
				// with more floors than the first one it was given.
				floorView = new FloorItemView[floorRoot.Length];
			}
			for (int i = 0; i < floorRoot.Length; ++i)
			{
				// Slots past the stage's floors are hidden, so a recycled row shows no stale floors.
				floorRoot[i].gameObject.SetActive(i < stage.floors.Length);
				if (i >= stage.floors.Length)
				{
					continue;
				}
				// The first time a slot is filled it is created; after that it is refreshed and
				// gets the any_stay trigger instead of entry.
				if (floorView[i] == null)
				{
					floorView[i] = FloorItemView.Create(stage.floors[i], max, now_floor, enabled, floorRoot[i]);
					floorView[i].onBattle = OnBattle;
					floorView[i].onItem = (prize) =>
					                      {
						                      if (onItem != null)
						                      {
							                      onItem(prize);
						                      }
					                      };
				}
				else
				{
					floorView[i].Refresh(stage.floors[i], max, now_floor, enabled);
					floorView[i].OnAnyStay();
				}
			}
			
			stgName.text = TALVORA.Text.Manager.GetText("dungeon_select_stage", stage.name);
		}

		public void OnAnyStay()
		{
			anim.SetTrigger("any_stay");
		}

		void OnBattle(int floor)
		{
			if (onBattle != null)
			{
				onBattle(floor);
			}
		}
	}
}
