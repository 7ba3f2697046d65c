/*
 * Fills one recycled row of the quest list from a park quest: title, AP cost, background color,
 * lock overlay, cleared mark, event bonus balloon and first-clear reward. Because the scroll
 * reuses rows, Setup first removes what an earlier call created, such as listeners, the cleared
 * icon and the reward view, before applying the new quest. Taps on the quest, the reward and the
 * info button are forwarded through onQuest, onLongPressItem and onInfo, which the list view
 * assigns.
 */
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Park.QuestList
{
	/// <summary>
	/// パーク:クエストリストのアイテム単体
	/// </summary>
	public class ItemView : MonoBehaviour
	{

		[SerializeField]
		AlphaMaskItem alpha_mask_item;

		[SerializeField]
		Button btnQuest;
		[SerializeField]
		Text txtTitle;
		[SerializeField]
		Animator anim;
		[SerializeField]
		TextWithRawImage txtAp;
        [SerializeField]
        GameObject goLock;

        [SerializeField]
		Image bgColor;

		[SerializeField]
		Button btnInfo;

        Http.Quest.SCQuestPark quest;
		public Http.Quest.SCQuestPark Quest
		{
			get
			{
				return quest;
			}
		}

		[SerializeField]
		Transform missionClearRoot;

		/// <summary>
		/// Created only for cleared quests and destroyed at the start of the next Setup, so a
		/// reused row never shows a stale mark.
		/// </summary>
		GameObject missionClearIcon;

		[SerializeField]
		Transform eventBonusRoot;

		Game.Prize.View clear_prize;
        [SerializeField]
        Transform trsItemRoot;
        [SerializeField]
		GameObject go_rwd_txt;

		/// <summary>
		/// Built from the first non-null manager passed in; later Setup calls update this same
		/// balloon instead of creating another.
		/// </summary>
		private Game.EventBonusBalloon.QuestManager.View evBalloonView_;

        public System.Action<SCQuestPark> onQuest;
        public System.Action<Http.Prize.SCPrize> onLongPressItem;
        public System.Action onInfo;

        /// <summary>
        /// 設定
        /// </summary>
        public void Setup(SCQuestPark quest, Color color, Game.EventBonusBalloon.QuestManager evBalloonManager = null)
		{
			this.quest = quest;

			//情報
			txtTitle.text = quest.name;

			btnQuest.gameObject.SetActive(true);

			//背景色
			bgColor.color = color;

			// Locked quests get no click listener, so tapping them does nothing while the lock
			// overlay is visible.
			if (quest.is_opn)
			{
				goLock.SetActive(false);
				btnQuest.onClick.RemoveAllListeners();
				
				btnQuest.onClick.AddListener(() =>
				{
					if (onQuest != null)
					{
						// Reads the field at tap time, so a row reused by a later Setup reports
						// its current quest.
						onQuest(this.quest);
					}
				});

			}
			else
			{
				btnQuest.onClick.RemoveAllListeners();
				goLock.SetActive(true);
			}

			TextManager.SetTextRaw(txtAp, TALVORA.Text.Manager.GetText("quest_ap", quest.ap));

			if (missionClearIcon != null)
			{
				GameObject.Destroy(missionClearIcon);
				missionClearIcon = null;
			}
            if (quest.is_clr)
            {
                missionClearIcon = Sys.UI.Manager.Create("Prefabs/Park/park_quest_mission_clear", missionClearRoot, null, null, TALVORA.uGUI.Layer.UI);           

            }

            //Info
            btnInfo.onClick.RemoveAllListeners();
			btnInfo.onClick.AddListener(OnInfoButton);

			if (anim.enabled == false)
			{
				anim.enabled = true;
			}

			if (evBalloonView_ != null)
			{
				evBalloonView_.Update(quest, !quest.is_opn, evBalloonManager);
			}
			else if (evBalloonManager != null)
			{
				evBalloonView_ = evBalloonManager.CreateView(quest, !quest.is_opn, eventBonusRoot);
			}

			if (clear_prize != null)
			{
				Destroy(clear_prize.gameObject);
				clear_prize = null;
			}
            if (quest.clear_reward != null)
            {
                // The reward icon and its caption appear only while the quest is still uncleared.
                if (!quest.is_clr)
                {
                    trsItemRoot.gameObject.SetActive(true);
                    clear_prize = Game.Prize.View.Create(quest.clear_reward, trsItemRoot);
                    // A tap and a long press on the reward both go through onLongPressItem, so
                    // either one opens the same item popup.
                    clear_prize.onClick = (prize) =>
                    {
                        if (onLongPressItem != null)
                        {
                            onLongPressItem(prize);
                        }
                    };
                    clear_prize.onLongPress = (prize) =>
                    {
                        if (onLongPressItem != null)
                        {
                            onLongPressItem(prize);
                        }
                    };
                }

                go_rwd_txt.SetActive(!quest.is_clr);

            }
            else
            {
                trsItemRoot.gameObject.SetActive(false);
                go_rwd_txt.SetActive(false);
            }

            anim.SetTrigger("entry");

            // Applied last, after every child of this row has been created.
            alpha_mask_item.Apply();
		}

		void OnInfoButton()
		{
			if (onInfo != null)
			{
				onInfo.Invoke();
			}
		}
	}
}
