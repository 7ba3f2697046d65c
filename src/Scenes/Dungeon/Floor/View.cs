/*
 * Builds the main floor-select UI. Stages are listed in a recycling scroll whose rows are
 * StageItemView instances. Each row's floor, info and item clicks go to onFloorSelect,
 * onDungeonInfo and onItem, which Control assigns. If every row already exists after setup, the
 * content is scrolled so the stage holding the current floor is at the top. The exit button calls
 * onClickExit.
 */
using System;
using Peltevex.Common.UI;
using Peltevex.Utility;
using Peltevex.Sys.Scene;
using Peltevex.Http.Dungeon;

using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Prize;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class View : Peltevex.Utility.MVC.View
	{
		public Action<int> onFloorSelect = null;
		public Action<int> onDungeonInfo = null;
		public Action<SCPrize> onItem = null;
		public Action onClickExit = null;

		[SerializeField]
		Animator anim;
		[SerializeField]
		Transform content;
		[SerializeField]
		Animator exitAnim;
		[SerializeField]
		Button exitBtn;
		[SerializeField]
		ReuseScroll reuseScroll;

		InfoView infoView;
	
		#region Creator
		public static View Create(SCDungeon dungeon, int now_floor, bool partyAllDead)
		{
			var view = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/Dungeon/Floor/dungeon_floor_select_ui",
				null,
				"dungeon_floor",
				null,
				TALVORA.uGUI.Layer.UI,
				true
			);
			view.Setup(dungeon, now_floor, partyAllDead);
			return view;
		}
		#endregion
		void Setup(SCDungeon dungeon, int now_floor, bool partyAllDead)
		{
			// The info view is created separately and destroyed in OnDestroy.
			infoView = InfoView.Create(TALVORA.Text.Manager.GetText("dungeon_menu_info_floor"), "dungeon");

			exitAnim.SetTrigger("entry");
			exitBtn.onClick.AddListener(OnExit);

			// Floors above the smaller of cur_floor and open_floor are locked. For example,
			// cur_floor 8 and open_floor 6 give 6.
			int max_floor = Mathf.Min(dungeon.cur_floor, dungeon.open_floor);

			reuseScroll.Clear();

			// Rows are recycled, so both handlers reassign the callbacks: the index captured for
			// onInfo must match the stage the row now shows.
			reuseScroll.onStartItem = (index, gameObject) =>
			                          {
				                          var item = gameObject.GetComponent<StageItemView>();
				                          if (dungeon.stages.Length <= index)
				                          {
					                          return;
				                          }
				                          var stage = dungeon.stages[index];
				                          item.Setup(stage, index, max_floor, now_floor, !partyAllDead);
				                          item.onBattle = (floor) =>
				                                        {
					                                        // onFloorSelect and onDungeonInfo are called without
					                                        // a null check, so they must be assigned before any
					                                        // row is clicked.
					                                        onFloorSelect(floor);
				                                        };
				                          item.onInfo = () =>
				                                        {
					                                        onDungeonInfo(index);
				                                        };
				                          item.onItem = (prize) =>
				                          {
					                          if (onItem != null)
					                          {
						                          onItem(prize);
					                          }
				                          };
			                          };
			// Recycled rows are refreshed and get the any_stay trigger instead of the entry
			// animation.
			reuseScroll.onUpdateItem = (index, gameObject) =>
			                          {
				                          var item = gameObject.GetComponent<StageItemView>();
				                          if (dungeon.stages.Length <= index)
				                          {
					                          return;
				                          }
				                          var stage = dungeon.stages[index];
				                          item.Refresh(stage, index, max_floor, now_floor, !partyAllDead);
				                          item.onBattle = (floor) =>
				                          {
					                          onFloorSelect(floor);
				                          };
				                          item.onInfo = () =>
				                          {
					                          onDungeonInfo(index);
				                          };
				                          item.onItem = (prize) =>
				                          {
					                          if (onItem != null)
					                          {
						                          onItem(prize);
					                          }
				                          };
										  item.OnAnyStay();
			                          };

			// The start row is (now_floor - 1) / FLOOR_ITEM_NUM, so floors 1 through
			// FLOOR_ITEM_NUM map to row 0.
			reuseScroll.Setup(dungeon.stages.Length, (now_floor - 1) / Model.FLOOR_ITEM_NUM);

			anim.SetTrigger("entry");

			var item_list = content.GetComponentsInChildren<StageItemView>();
			// The offset is computed only when every stage row exists. It adds each earlier row's
			// preferred height plus spacing. If no stage contains now_floor, the offset covers all
			// rows.
			if (item_list.Length == dungeon.stages.Length)
			{
				float offset = 0f;
				for (int i = 0; i < dungeon.stages.Length; ++i)
				{
					var stage = dungeon.stages[i];
					if (stage.FloorMin <= now_floor && now_floor <= stage.FloorMax)
					{
						break;
					}
					offset += item_list[i].GetComponent<LayoutElement>().preferredHeight;
					offset += content.GetComponent<VerticalLayoutGroup>().spacing;
				}

				var vec = content.GetComponent<RectTransform>().anchoredPosition;
				vec.y = offset;
				content.GetComponent<RectTransform>().anchoredPosition = vec;
			}
		}

		void OnExit()
		{
			if (onClickExit != null)
			{
				onClickExit();
			}
		}

		void OnDestroy()
		{
			if (infoView != null)
			{
				Destroy(infoView.gameObject);
			}
		}
	}
}
