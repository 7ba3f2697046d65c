/*
 * Shows one floor entry in the dungeon list, with its name and its lock, raid, cleared and
 * next-floor markers. It can also show a one-time reward, a one-time DP bonus and a cannot-talk
 * marker. Create builds it from the prefab, and Setup fills it and plays the entry animation.
 * Refresh can run again with new data and reuses or rebuilds the child views it owns. The battle
 * button reports the floor number to onBattle only for unlocked floors; reward taps go to onItem,
 * and DP bonus taps open the item dialog directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Prize;
using Peltevex.Game.QuestList;
using Peltevex.Http.Dungeon;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DungeonSelect
{
	/// <summary>
	/// ダンジョンの１つの障害物
	/// </summary>
	public class FloorItemView : MonoBehaviour
	{
		/// <summary>
		/// OnBattleデリゲート
		/// </summary>
		public Action<int> onBattle;
		/// <summary>
		/// アイテムダイアログを開くデリゲート
		/// </summary>
		public Action<SCPrize> onItem;

		/// <summary>
		/// アニメーター
		/// </summary>
		[SerializeField]
		private Animator anim;

        /// <summary>
        /// 選択ボタン
        /// </summary>
        [SerializeField]
        private Button btnBattle;

		/// <summary>
		/// テキスト：名前
		/// </summary>
		[SerializeField]
		private Text txtName;

		/// <summary>
		/// ロック中のオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject goLock;

		/// <summary>
		/// やばい敵のオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject goRaid;

		/// <summary>
		/// 報酬テキストの親
		/// </summary>
		[SerializeField]
		private Transform trsStory;

		/// <summary>
		/// クリア済みオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject goClear;

		/// <summary>
		/// 報酬テキスト
		/// </summary>
		[SerializeField]
		private GameObject goRewardText;

		/// <summary>
		/// ストーリーアイテム
		/// </summary>
		private ItemStoryView story_item;

		/// <summary>
		/// アイテム報酬の親
		/// </summary>
		[SerializeField]
		private Transform rootRewardOnce;

		/// <summary>
		/// 報酬アイテム
		/// </summary>
		private Game.Prize.View prize_view;

		/// <summary>
		/// DP回復用アイテム
		/// </summary>
		[SerializeField]
		private Transform rootAddDpMaxOnce;

		/// <summary>
		/// スタミナアイテム表示
		/// </summary>
		private StaminaItemView stamina_view;

		/// <summary>
		/// 会話不可表示の親
		/// </summary>
		[SerializeField]
		private Transform trsCanNotTalk;

		/// <summary>
		/// 生成
		/// </summary>
		public static FloorItemView Create(SCFloorInfo floor, int max_floor, bool is_igt, Transform root)
		{
			FloorItemView view = Manager.Create<FloorItemView>(
				"Prefabs/DungeonSelect/dungeon_select_item",
				root);
			view.Setup(floor, max_floor, is_igt);
			return view;
		}
	
        /// <summary>
        /// チュートリアルのポジション
        /// </summary>
        [SerializeField]
        private GameObject tutorialPos;
        /// <summary>
        /// チュートリアルのポジションを取得
        /// </summary>
        /// <returns></returns>
        public GameObject TutorialPos()
        {
            return tutorialPos;
        }

		/// <summary>
		/// マウスとか置いてるとき
		/// </summary>
		public void OnAnyStay()
		{
			// Fires the hover animation trigger; it does not touch any data.
			anim.SetTrigger("any_stay");
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void Setup(SCFloorInfo floor, int max_floor, bool is_igt)
		{
			// Refresh does all the data binding; Setup adds only the entry animation.
			Refresh(floor, max_floor, is_igt);
		
			// 登場アニメ
			anim.SetTrigger("entry");
		}

		/// <summary>
		/// 情報更新
		/// </summary>
		public void Refresh(SCFloorInfo floor, int max_floor, bool is_igt)
		{
			// A floor is locked when its number exceeds the highest reachable floor; with
			// max_floor 3, floor 3 is open and floor 4 is locked.
			bool is_lock = floor.num > max_floor;
			btnBattle.gameObject.SetActive(true);
			// Old listeners are removed first so repeated refreshes don't stack handlers; the new
			// closure captures this call's lock state and floor number.
			btnBattle.onClick.RemoveAllListeners();
			btnBattle.onClick.AddListener(() =>
			{
				OnClick(is_lock, floor.num);
			});

            txtName.text = TALVORA.Text.Manager.GetText("dungeon_select_floor_prefix", floor.num);
            goRaid.SetActive(floor.is_raid);
			goLock.SetActive(is_lock);

			// 報酬テキスト
			if (story_item != null)
			{
				// The story marker is destroyed and recreated each refresh, so only a floor
				// currently marked is_next shows it.
				Destroy(story_item.gameObject);
				story_item = null;
			}
			if (floor.is_next) // storyアイテム
			{
				story_item = ItemStoryView.Create(trsStory);
			}

			// クリア状態
			goClear.SetActive(floor.is_cleared);

			// 報酬アイテム : unclear かつ・ 1回だけ場合表示
			bool is_prize_once = !floor.is_cleared && floor.prize_once != null && floor.prize_once.type != 0;
			// The one-time reward is shown only while the floor is uncleared and its prize exists
			// with a nonzero type.
			rootRewardOnce.gameObject.SetActive(is_prize_once);
			goRewardText.SetActive(is_prize_once);
			// The reward view is created the first time it is needed and then reused, set up again
			// or hidden on later refreshes rather than destroyed.
			if (prize_view != null)
			{
				if (is_prize_once)
				{
					prize_view.gameObject.SetActive(true);
					prize_view.Setup(floor.prize_once, false, false, true, -1, false);
					prize_view.Stay();
				}
				else
				{
					prize_view.gameObject.SetActive(false);
				}
			}
			else
			{
				if (is_prize_once)
				{
					prize_view = Game.Prize.View.Create(floor.prize_once, rootRewardOnce, null, true, false, true, -1, false, string.Empty);
					prize_view.onClick = OnItem;
					prize_view.onLongPress = OnItem;
				}
			}

			// スタミナアイテム: unclear かつ・１回だけで・prize_dp が 0 じゃない場合表示
			bool is_add_dp_once = !floor.is_cleared && floor.add_dp_prize != null && floor.add_dp_prize.type != 0;
			// Unlike the reward view, the stamina view is destroyed and rebuilt every time the
			// bonus shows; when it doesn't, only its parent is hidden.
			rootAddDpMaxOnce.gameObject.SetActive(is_add_dp_once);
			if (is_add_dp_once)
			{
				if (stamina_view != null)
				{
					Destroy(stamina_view.gameObject);
					stamina_view = null;
				}
				stamina_view = StaminaItemView.Create(rootAddDpMaxOnce.transform, "item_ic_dp",  TALVORA.Text.Manager.GetText("battle_result_plus_txt", floor.add_dp_prize.num.ToString()));
				// Tap and long press both open the item dialog for the DP prize of the floor
				// captured at this refresh.
				stamina_view.onClick = () =>
				{
                    if (floor.add_dp_prize != null)
                    {
                        Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(floor.add_dp_prize, true));
                    }
                };
				stamina_view.onLongPress = () =>
				{
                    if (floor.add_dp_prize != null)
                    {
                        Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(floor.add_dp_prize, true));
                    }
                };
			}

			// A cannot-talk marker is created under its parent on every refresh where is_igt is
			// true.
			if (is_igt)
			{
                Game.QuestList.CannotTalk.Create(trsCanNotTalk);
            }

            // The alpha mask is applied last, after every child that this refresh may have added
            // or replaced.
            alphaMaskItem.Apply();
        }

        /// <summary>
        /// クリックイベント
        /// </summary>
        /// <param name="is_lock"> 進行可能かどうか </param>
        /// <param name="floor"> 何階か </param>
        private void OnClick(bool is_lock, int floor)
		{
			// A locked floor only shows a fly-text notice, and onBattle is not called.
			if (is_lock)
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_select_floor_ng"));
			}
			else
			{
				if (onBattle != null)
				{
					onBattle(floor);
				}
			}
		}

		/// <summary>
		/// アイテムがクリックされた
		/// </summary>
		/// <param name="prize"></param>
		private void OnItem(SCPrize prize)
		{
			if (onItem != null)
			{
				onItem(prize);
			}
		}

        /// <summary>
        /// アルファマスクでアイテム群を抜く
        /// </summary>
        [SerializeField]
        private TALVORA.uGUI.AlphaMaskItem alphaMaskItem;
    }
}
