/*
 * Builds and refreshes one entry of the special dungeon quest list from an SCQuestSpecialDungeon:
 * title, AP cost, lock, new and clear markers, remaining time, reward item, devil icons, event
 * badge and event AP balloon. Create instantiates the prefab and runs Setup, while Setting re-runs
 * Setup on an existing entry and reapplies the alpha mask. Setup can be called again and again: it
 * clears button listeners and destroys the reward view, devil icons and badge it made before
 * building new ones. User actions leave through the public callbacks, each checked for null only
 * when the tap happens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Game.Item;
using Peltevex.Http.Quest;
using Peltevex.Http.Prize;
using Peltevex.Http.Devil;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Devil;
using Peltevex.Game.EventBonusBalloon;

namespace Peltevex.Game.QuestList.SpecialDungeon
{
	public class ItemView : MonoBehaviour
	{
		/// <summary>
		/// Raised with the current quest from the quest button or a devil icon tap; set to null
		/// when the countdown runs out.
		/// </summary>
		public Action<SCQuestSpecialDungeon> onQuest;
		public Action<SCDevil> onLongPressDevil;
		public Action<SCQuestSpecialDungeon> onUseRanking;
		/// <summary>
		/// Raised for both a tap and a long press on the reward item.
		/// </summary>
		public Action<SCPrize> onLongPressItem;
		public Action onUseRankingNone;


		[SerializeField] private AlphaMaskItem alpha_mask_item;
		[SerializeField] private Transform[] trsDevilRoot;
		[SerializeField] private Button btnQuest;
		[SerializeField] private Button btnUsage;
		[SerializeField] private Text txtTitle;
		[SerializeField] private Animator anim;
		[SerializeField] private TextWithRawImage txtAp;
		[SerializeField] private GameObject goNew;
		[SerializeField] private GameObject goLock;
		[SerializeField] private GameObject goClear;
		[SerializeField] private Transform trsEvBdgQuest;
		[SerializeField] private Transform trsEvApBallon;
		[SerializeField] private RestTimeView restTimeView;
		[SerializeField] private Text found_name;

		[SerializeField] private Transform trs_rwd;
		[SerializeField] private GameObject go_rwd_txt;

		//内部変数定義
		private SCQuestSpecialDungeon quest;
		/// <summary>
		/// One slot per devil root; slots past the quest's devil count stay null.
		/// </summary>
		private IconSView[] icons_view;
		private Event.BadgeView badge_view;
		private Prize.View item;
		/// <summary>
		/// Made once through the balloon manager, then only updated on later Setup calls.
		/// </summary>
		private QuestManager.View evBalloonView_ = null;

		//プロパティ
		public SCQuestSpecialDungeon Quest{ get { return this.quest; } }

		/// <summary>
		/// When is_quick is true, the usage button is hidden.
		/// </summary>
		public static ItemView Create( SCQuestSpecialDungeon quest, bool is_quick, Transform root, QuestManager evBalloonManager = null )
		{
			ItemView script = Peltevex.Sys.UI.Manager.Create<ItemView>( "Prefabs/SpecialDungeonQuest/special_dungeon_quest_item", root );
			script.Setup( quest, is_quick, evBalloonManager );
			return script;
		}
			
		public void Setting( SCQuestSpecialDungeon quest, QuestManager evBalloonManager = null )
		{
			Setup( quest, false, evBalloonManager );
			alpha_mask_item.Apply();
		}

		private void Setup( SCQuestSpecialDungeon quest, bool is_quick, QuestManager evBalloonManager = null )
		{
			this.quest = quest;


			txtTitle.text = quest.name;

			// Listeners are removed first, so repeated Setup calls leave a single handler on the
			// button.
			btnUsage.onClick.RemoveAllListeners();
			// With a non-empty usages array the button passes the quest to onUseRanking; with null
			// or empty usages it raises onUseRankingNone.
			if (quest.usages != null && quest.usages.Length > 0)
			{
				btnUsage.onClick.AddListener (() => 
				{
					if (this.onUseRanking != null)
						onUseRanking(quest);
				});
			}
			else
			{
				btnUsage.onClick.AddListener (() => 
				{
					if( this.onUseRankingNone != null )
						onUseRankingNone();
				});
			}

			if (quest.is_opn)
			{
				goLock.SetActive(false);
				btnQuest.gameObject.SetActive(true);
				btnQuest.onClick.RemoveAllListeners ();
				btnQuest.onClick.AddListener (() => 
				{
					if (this.onQuest != null)
						onQuest (quest);
				});
				// An end_ts of zero shows no countdown. Otherwise the timer shows HH:MM:SS, and on
				// timeout it drops onQuest and shows the lock, so the entry can no longer start
				// the quest.
				if (quest.end_ts != 0 && this.restTimeView != null)
				{
					this.restTimeView.gameObject.SetActive(true);
					this.restTimeView.Setup(quest.end_ts, null, false, -1, Peltevex.Common.Static.TimeFormat.HHMMSS);
					this.restTimeView.onTimeout = () => {
						this.onQuest = null;
						if (goLock != null)
						{
							goLock.SetActive(true);
						}
					};
				}
				else if (this.restTimeView != null)
				{
					this.restTimeView.gameObject.SetActive(false);
				}

				#region 他人から解放された場合の文言設定
				// A non-empty finder fills the "special_dungeon_find" text with that name;
				// otherwise the label is cleared.
				if (this.found_name != null)
				{
					if (!string.IsNullOrEmpty(quest.finder))
					{
						this.found_name.text = TALVORA.Text.Manager.GetText ("special_dungeon_find", quest.finder);
					}
					else
					{
						this.found_name.text = string.Empty;
					}
				}
				#endregion
			}
			else
			{
				goLock.SetActive(true);
				if (this.restTimeView != null)
				{
					this.restTimeView.gameObject.SetActive(false);
				}
			}

			TextManager.SetTextRaw(txtAp, TALVORA.Text.Manager.GetText("quest_ap", quest.ap) );

			// The previous reward view is destroyed first, so reward icons never stack across
			// Setup calls.
			if (item != null)
			{
				GameObject.Destroy(item.gameObject);
				item = null;
			}
			if (quest.rwd != null)
			{
				item = Prize.View.Create(quest.rwd, trs_rwd, null, true, false, true);
				item.onClick = (prize) =>
				{
					if (this.onLongPressItem != null)
						onLongPressItem(prize);
				};
				item.onLongPress = (prize) =>
				{
					if (this.onLongPressItem != null)
						onLongPressItem(prize);
				};
			}
			if (this.go_rwd_txt != null)
			{
				// The reward caption shows only while the quest is not cleared.
				this.go_rwd_txt.SetActive(!quest.is_clr);
			}

			if( is_quick )
				this.btnUsage.gameObject.SetActive(false);
		

			// The new marker needs both is_new and is_opn, so a closed quest never shows it.
			goNew.SetActive(quest.is_new && quest.is_opn);
			goClear.SetActive(quest.is_clr);

			if (icons_view != null)
			{
				for (int i = 0; i < icons_view.Length; ++i)
				{
					if (icons_view[i] != null)
						GameObject.Destroy(icons_view[i].gameObject);
					icons_view[i] = null;
				}
				icons_view = null;
			}

			// Icons are made for the smaller of the root count and the devil count. For example, 3
			// roots and 2 devils fill slots 0 and 1 and leave slot 2 null.
			icons_view = new IconSView[trsDevilRoot.Length];
			for (int i = 0; i < trsDevilRoot.Length && i < quest.dvls.Length; ++i)
			{
				icons_view[i] = IconSView.Create (quest.dvls[i], trsDevilRoot[i] );
				icons_view[i].onClick = (SCDevil devil) => 
				{
					// A devil tap starts the quest only while the lock overlay is hidden, so a
					// locked or timed-out entry ignores it.
					if (this.onQuest != null && goLock.activeSelf == false)
						onQuest (quest);
				};
				icons_view[i].onLongPress = (SCDevil devil) =>
				{
					if (this.onLongPressDevil != null)
					{
						onLongPressDevil (devil);
					}
				};
			}

			anim.SetTrigger("entry");

			// The old badge is destroyed, and a new one is made only for event quests.
			if (this.badge_view != null)
			{
				GameObject.Destroy(this.badge_view.gameObject);
			}
			if (quest.is_evt)
			{
				this.badge_view = Event.BadgeView.Create(this.trsEvBdgQuest);
			}

			// The balloon gets whether the quest is still closed; it is updated if it exists,
			// otherwise made when a manager is given.
			if( this.evBalloonView_ != null )
			{
				this.evBalloonView_.Update(quest, !quest.is_opn, evBalloonManager);
			}
			else if( evBalloonManager != null )
				this.evBalloonView_ = evBalloonManager.CreateView(quest, !quest.is_opn, this.trsEvApBallon);
		}

		private enum State
		{
			None,
			NoticeTimeUpdate,
		}
	}
}
