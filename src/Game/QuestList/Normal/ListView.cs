/*
 * Holds one quest row under its own transform, using a normal or a drama ItemView depending on the
 * category. Setup and Refresh choose the kind by category 10 or 15, destroy a row of the other
 * kind, and reuse an existing row of the same kind. Refresh also reapplies the alpha mask. Each
 * pass reassigns the row's callbacks so they forward to this object's actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.UI;
using Peltevex.Game.EventBonusBalloon;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;
using Peltevex.Sys.UI;
using State = Peltevex.Game.QuestList.Normal.ItemView.State;

namespace Peltevex.Game.QuestList.Normal {
	/// <summary>クエスト選択肢のアイテム</summary>
	public class ListView : MonoBehaviour {
		public Action<SCQuestStory> onQuest = null;
		public Action<SCDevil> onLongPressDevil = null;
		public Action<SCPrize> onLongPressItem = null;
		public Action onClickLockOrder = null;

		[SerializeField] private TALVORA.uGUI.AlphaMaskItem alpha_mask_item = null;

		/// <summary>
		/// At most one of these two is non-null after a setup call.
		/// </summary>
		private ItemView quest_normal = null;
		private ItemView quest_drama = null;

		/// <summary>生成する</summary>
		public static ListView Create(SCQuestStory quest_, State state, bool story, Transform root, int level = -1, QuestManager evBalloonManager = null) {
			var view = Peltevex.Sys.UI.Manager.Create<ListView>("Prefabs/Map/QuestList/quest_list_list", root);
			view.Setup(quest_, state, story, level, evBalloonManager);
			return view;
		}

		/// <summary>セットアップ</summary>
		public void Setup(SCQuestStory quest_, State state, bool story, int level = -1, QuestManager evBalloonManager = null) {
			if (quest_.ctgr == 10 || quest_.ctgr == 15) {
				this.SetupDrama(quest_, state, story);
			} else {
				this.SetupStory(quest_, state, story, evBalloonManager);
			}
		}

		/// <summary>更新</summary>
		public void Refresh(SCQuestStory quest_, State state, bool story, QuestManager evBalloonManager = null) {
			if (quest_.ctgr == 10 || quest_.ctgr == 15) {
				this.SetupDrama(quest_, state, story);
			} else {
				this.SetupStory(quest_, state, story, evBalloonManager);
			}
			alpha_mask_item.Apply();
		}

		/// <summary>ストーリー用のセットアップ</summary>
		private void SetupStory(SCQuestStory quest_, State state, bool story, QuestManager evBalloonManager = null) {
			if (quest_drama != null) {
				GameObject.Destroy(quest_drama.gameObject);
				quest_drama = null;
			}

			if (quest_normal != null) {
				quest_normal.Setup(quest_, state, story, evBalloonManager);
			} else {
				// A new row is created under this object's transform and receives the balloon
				// manager so it can make its balloon.
				quest_normal = ItemView.Create(quest_, state, story, transform, evBalloonManager);
			}
			// Assigning rather than adding replaces the previous forwarders, so repeated setups do
			// not stack them. The handlers read this object's actions at call time, so later
			// changes to those actions still apply.
			quest_normal.onQuest = quest => {
				if (this.onQuest != null) {
					this.onQuest(quest);
				}
			};
			quest_normal.onLongPressDevil = devil => {
				if (this.onLongPressDevil != null) {
					this.onLongPressDevil(devil);
				}
			};
			quest_normal.onLongPressItem = prize => {
				if (this.onLongPressItem != null) {
					this.onLongPressItem(prize);
				}
			};
			quest_normal.onClickLockOrder = () => {
				if (this.onClickLockOrder != null) {
					this.onClickLockOrder();
				}
			};
		}

		/// <summary>ドラマ用のセットアップ</summary>
		private void SetupDrama(SCQuestStory quest_, State state, bool story) {
			if (quest_normal != null) {
				GameObject.Destroy(quest_normal.gameObject);
				quest_normal = null;
			}

			// The drama row gets no balloon manager and no lock-order forwarder.
			if (quest_drama != null) {
				quest_drama.Setup(quest_, state, story);
			} else {
				quest_drama = ItemView.Create(quest_, state, story, transform);
			}
			quest_drama.onQuest = quest => {
				if (this.onQuest != null) {
					this.onQuest(quest);
				}
			};
			quest_drama.onLongPressDevil = devil => {
				if (this.onLongPressDevil != null) {
					this.onLongPressDevil(devil);
				}
			};
			quest_drama.onLongPressItem = prize => {
				if (this.onLongPressItem != null) {
					this.onLongPressItem(prize);
				}
			};
		}
	}
}
