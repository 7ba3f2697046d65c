/*
 * Builds and runs the quest list screen. Create instantiates the prefab in the park_quest group.
 * Setup fills the header (guide image and message, area names, large area image, theme colors) and
 * the scrolling list, which shows only quests whose level matches the requested one and opens near
 * the quest to focus. Row events are passed upward through onQuest, onLongPressItem and onInfo,
 * with area and quest ids added for info. The back button plays a closing animation before raising
 * onBack. During the gimmick tutorial the view borrows the tutorial target tags and returns them
 * when the tutorial ends.
 */
using TALVORA.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.EventBonusBalloon;
using Peltevex.Http.Park;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Park.QuestList
{

	/// <summary>
	/// パーク:クエストリスト情報ビュークラス
	/// </summary>
	public class View : Utility.MVC.View
	{
		/// <summary>
		/// Seconds BackProc waits after firing the close trigger before it raises onBack.
		/// </summary>
		const float CLOSE_ANIM_TIME = 0.5f;

		const float OUT_ANIM_TIME = 0.5f;

		public Action<Http.Quest.SCQuestPark> onQuest;

		public Action<Http.Prize.SCPrize> onLongPressItem;

		public Action<int, int> onInfo;

		[SerializeField]
		Animator anim;

		[SerializeField]
		RawImage imgDevil;

		public Action onBack;

		[SerializeField]
		Animator msgAnim;

        [SerializeField]
        Text txtMsg;

        [SerializeField]
		Image[] baseColor;

		[SerializeField]
		Image[] descColor;

		/// <summary>
		/// 時の朔の章説明文
		/// </summary>
		[SerializeField]
		Text txtDesc;

		/// <summary>
		/// エリア名(東京都)
		/// </summary>
		[SerializeField]
		Text prefName;

		/// <summary>
		/// ダンジョン名
		/// </summary>
		[SerializeField]
		Text prefTxt;

		[SerializeField]
		RawImage rimg;

        [SerializeField]
        GameObject tutoTgtDesc;

        [SerializeField]
        GameObject tutoWipeDesc;

        GameObject tutoTgtPrev;

        /// <summary>
        /// One manager shared by every row, so each ItemView creates or updates its balloon through
        /// it.
        /// </summary>
        private Game.EventBonusBalloon.QuestManager evBalloonManager_ = new Game.EventBonusBalloon.QuestManager();

		public static View Create(SCParkArea dungeon, Color color, Color colorDesc, Color colorQuest, int level, int questID)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Park/park_quest_list", null, "park_quest");

			view.Setup(dungeon, color, colorDesc, colorQuest, level, questID);
			return view;
		}

        [SerializeField]
        Transform trs_not_talk;

		public void Restart()
		{
			anim.SetTrigger("entry");
		}

		void Setup(SCParkArea area, Color color, Color colorDesc, Color colorQuest, int level, int questID)
		{
            // The message text is set only together with a guide image; otherwise txtMsg keeps its
            // prefab text.
            if (!string.IsNullOrEmpty(area.devil_img))
            {
                ImageLoader.Request(imgDevil, area.devil_img);
                txtMsg.text = area.chara_text;
            }

            Game.QuestList.CannotTalk.Create(trs_not_talk);

			txtDesc.text = area.gimmick_name;

			// 戻るボタン
			var btn = ButtonBack.Create(transform);
			btn.onClick = () =>
			{
				// Stopping all coroutines first cancels a pending HideMsg and any earlier
				// BackProc, so repeated taps run a single close sequence.
				StopAllCoroutines();
                StartCoroutine(BackProc());
            };

            CreateItems(area, colorQuest, level, questID);

			prefName.text = area.pref_name;
			prefTxt.text = area.area_name;

			var imgPath = Common.Static.GetImageFilePath(Common.Static.Icon.ParkAreaLarge, area.img);
			ImageLoader.Request(rimg, imgPath);

			foreach (var img in baseColor)
			{
				img.color = color;
			}

			foreach (var img in descColor)
			{
				img.color = colorDesc;
			}

			anim.SetTrigger("entry");
			msgAnim.SetTrigger("entry");

			StartCoroutine(HideMsg());
		}

		IEnumerator BackProc()
		{
            // The close animation plays only from the stay state; if the screen is still entering,
            // onBack fires at once with no wait.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("park_quest_list_stay"))
            {
                anim.SetTrigger("close");

                yield return new WaitForSeconds(CLOSE_ANIM_TIME);
            }

			if (onBack != null)
			{
				onBack();
			}
		}

		/// <summary>
		/// Fades the guide message out 2.5 seconds after Setup starts the entry animations.
		/// </summary>
		IEnumerator HideMsg()
		{
			// 演出待ち
			yield return new WaitForSeconds(2.5f);

			msgAnim.SetTrigger("out");
		}


		[SerializeField]
		ReuseScroll rscr;

		void CreateItems(SCParkArea area, Color colorQuest, int lv, int focusQuestID)
		{
			rscr.Clear();

			var questList = new List<SCQuestPark>();

			for (int i = 0; i < area.quests.Length; i++)
			{
				if (area.quests[i].level != lv)
				{
					continue;
				}

				questList.Add(area.quests[i]);
			}

			var quest_array = questList.ToArray();

			// The same handler serves first display and recycling of a row; indices beyond the
			// filtered array are ignored.
			rscr.onStartItem =
			rscr.onUpdateItem = (idx, go) =>
			{
				if (quest_array.Length <= idx)
				{
					return;
				}
				var quest = quest_array[idx];

				var itemquest = go.GetComponent<ItemView>();
				itemquest.Setup(quest, colorQuest, evBalloonManager_);
				// Stops this view's coroutines before passing the tap upward, so a pending back or
				// message coroutine cannot run while leaving.
				itemquest.onQuest = (_quest) =>
				{
					//出撃~バトール準備中は中断
					StopAllCoroutines();
					
					if (onQuest != null)
					{
						onQuest(_quest);
					}
				};


				itemquest.onLongPressItem = (prize) => {
					if (onLongPressItem != null)
					{
						onLongPressItem(prize);
					}
				};

				// Copied into locals so each row's info callback keeps its own ids.
				var area_id = area.id;
				var quest_id = quest.id;
				itemquest.onInfo = () =>
				{
					onInfo(area_id, quest_id);
				};
			};

			// The scroll opens one row above the focus quest. For filtered ids [5,6,7] with focus
			// 7, index 2 matches and focusID becomes 1, while focus 5 at index 0 stays 0. With no
			// match, the fallback lastID is still 0, so the list opens at its first row.
			int focusID = -1;
			int lastID = 0;
			for(int i=0;i<quest_array.Length;i++)
			{
				if(quest_array[i].id == focusQuestID)
				{
					if(i>0)
					{
						focusID = i - 1;
					}
					else
					{
						focusID = i;
					}

					if(quest_array[i].is_clr)
					{
						lastID = i;
					}

					break;
				}
			}

			if(focusID==-1)
			{
				focusID = lastID;
			}

			// An empty filtered list still calls Setup, with zero items and focus 0.
			rscr.Setup(quest_array.Length, focusID);
		}

		IEnumerator QuestProc(SCQuestPark _quest)
		{
			yield return null;
		}

        /// <summary>
        /// チュートリアル開始
        /// </summary>
        /// <param name="tutorialId"></param>
        public void OnTutorialStart(int tutorialId)
        {
            if (tutorialId != Peltevex.Server.Define.Tutorial.INGAME_TOWER_GIMMICK)
            {
                return;
            }
            // Any object already tagged as the first target is remembered and untagged, so the
            // description becomes the only match.
            tutoTgtPrev = GameObject.FindGameObjectWithTag("tutorial_tgt_node_0");
            if (tutoTgtPrev != null)
            {
                tutoTgtPrev.tag = "Untagged";
            }
            tutoTgtDesc.tag = "tutorial_tgt_node_0";
            tutoWipeDesc.tag = "tutorial_tgt_wipe_0";
        }

        /// <summary>
        /// チュートリアル終了
        /// </summary>
        /// <param name="tutorialId"></param>
        public void OnTutorialEnd(int tutorialId)
        {
            if (tutorialId != Peltevex.Server.Define.Tutorial.INGAME_TOWER_GIMMICK)
            {
                return;
            }
            // Clears the tags set at start and gives the target tag back to the remembered object,
            // if there was one.
            tutoTgtDesc.tag = "Untagged";
            tutoWipeDesc.tag = "Untagged";
            if (tutoTgtPrev != null)
            {
                tutoTgtPrev.tag = "tutorial_tgt_node_0";
                tutoTgtPrev = null;
            }
        }
    }
}
