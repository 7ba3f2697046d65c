/*
 * Shows one floor slot in a stage row: its name, lock, raid, clear and current-floor marks, and
 * its one-time rewards. Refresh can run again on the same instance when rows are recycled. It
 * rebinds the button, rebuilds the story item, and reuses or replaces the reward views. A click on
 * the floor goes to onBattle; a click on a reward goes to onItem or opens an ItemSimple scene.
 */
using System;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using UnityEngine;
using Peltevex.Http.Prize;
using TALVORA.uGUI;
using Peltevex.Game.QuestList;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class FloorItemView : MonoBehaviour
	{
		public Action<int> onBattle = null;
		public Action<SCPrize> onItem = null;

		[SerializeField]
		UnityEngine.Animator anim;
		[SerializeField]
		UnityEngine.UI.Button btnBattle;
		[SerializeField]
		UnityEngine.UI.Text txtName;
		[SerializeField]
		GameObject goLock;
		[SerializeField]
		GameObject goRaid;
		[SerializeField]
		GameObject goBaseLight;
		[SerializeField]
		Transform trsStory;
		[SerializeField]
		GameObject goClear;
		[SerializeField]
		GameObject goRewardText;
		[SerializeField]
		Transform rootRewardOnce;
		[SerializeField]
		Transform rootAddDpMaxOnce;
		[SerializeField]
		AlphaMaskItem alphaMaskItem;

		ItemStoryView story_item = null;
		Peltevex.Game.Prize.View prize_view = null;
		StaminaItemView stamina_view = null;

		#region Creator
		public static FloorItemView Create(SCFloorInfo floor, int max_floor, int now_floor, bool enabled, Transform root)
		{
			FloorItemView view = Peltevex.Sys.UI.Manager.Create<FloorItemView>(
				"Prefabs/Dungeon/Floor/dungeon_floor_item",
				root
				);
			view.Setup(floor, max_floor, now_floor, enabled);
			return view;
		}
		#endregion Creator

		public GameObject TutorialPos()
		{
			return btnBattle.gameObject;
		}

		public void OnAnyStay()
		{
			anim.SetTrigger("any_stay");
		}

		public void Setup(SCFloorInfo floor, int max_floor, int now_floor, bool enabled)
		{
			Refresh(floor, max_floor, now_floor, enabled);
			anim.SetTrigger("entry");
		}

		public void Refresh(SCFloorInfo floor, int max_floor, int now_floor, bool enabled)
		{
			// A floor above max_floor is locked. With max_floor 5, floor 6 is locked, and clicking
			// it shows a message instead of calling onBattle.
			bool is_lock = floor.num > max_floor;
			btnBattle.gameObject.SetActive(true);
			// Old listeners are removed so that a refreshed slot does not fire several handlers
			// with stale floor data.
			btnBattle.onClick.RemoveAllListeners();
			btnBattle.onClick.AddListener(() =>
			                              {
				                              OnClick(is_lock, floor.num);
			                              });
			btnBattle.interactable = enabled;
			txtName.text = TALVORA.Text.Manager.GetText("dungeon_select_floor_prefix", floor.num);

			goRaid.SetActive(floor.is_raid);
			goLock.SetActive(is_lock);
			goBaseLight.SetActive(now_floor == floor.num);

			if (story_item != null)
			{
				Destroy(story_item.gameObject);
				story_item = null;
			}
			if (floor.is_next)
			{
				story_item = ItemStoryView.Create(trsStory);
			}

			goClear.SetActive(floor.is_cleared);

			// The one-time reward is shown only while the floor is uncleared and the prize exists
			// with a nonzero type.
			bool b = !floor.is_cleared && floor.prize_once != null && floor.prize_once.type != 0;

			rootRewardOnce.gameObject.SetActive(b);
			goRewardText.SetActive(b);
			// The prize view is created once and then reused: it is set up again or hidden on
			// later refreshes.
			if (prize_view != null)
			{
				if (b)
				{
					prize_view.gameObject.SetActive(true);
					prize_view.Setup(floor.prize_once, false, false, true);
					prize_view.Stay();
				}
				else
				{
					prize_view.gameObject.SetActive(false);
				}
			}
			else
			{
				if (b)
				{
                    prize_view = Peltevex.Game.Prize.View.Create(floor.prize_once, rootRewardOnce, null, true, false);
					prize_view.onClick = OnItem;
					prize_view.onLongPress = OnItem;
				}
			}

			// The dungeon-point reward view is replaced on each refresh that shows it. When it is
			// not shown, the old view stays but its root is hidden.
			bool calc_dp = !floor.is_cleared && floor.add_dp_prize != null && floor.add_dp_prize.type != 0;
			rootAddDpMaxOnce.gameObject.SetActive(calc_dp);
			if (calc_dp)
			{
				if (stamina_view != null)
				{
					Destroy(stamina_view.gameObject);
					stamina_view = null;
				}
				stamina_view = StaminaItemView.Create(rootAddDpMaxOnce.transform, "item_ic_dp", TALVORA.Text.Manager.GetText("battle_result_plus_txt", floor.add_dp_prize.num.ToString()));
				// Both handlers capture this refresh's floor, so they show that floor's prize.
				stamina_view.onClick = () =>
				{
					if (floor.add_dp_prize != null)
					{
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(floor.add_dp_prize, true));
					}
				};
				stamina_view.onLongPress = () =>
				{
					if (floor.add_dp_prize != null)
					{
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(floor.add_dp_prize, true));
					}
				};
			}
			// Applied last, after all child views have been created or toggled.
			alphaMaskItem.Apply();
		}

		void OnClick(bool is_lock, int floor)
		{
			if (is_lock)
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_select_floor_ng"));
				return;
			}
			if (onBattle != null)
			{
				onBattle(floor);
			}
		}

		void OnItem(SCPrize prize)
		{
			if (onItem != null)
			{
				onItem(prize);
			}
		}
	}
}
