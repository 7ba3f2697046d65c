/*
 * Builds one quest row in the quest list and refreshes it in place. Create picks the drama prefab
 * for categories 10 and 15 and the normal prefab otherwise. Setting then fills the lock state, AP
 * cost, reward, category, clear mark, continue marker, devil icons and cannot-talk marker, and
 * fires the entry animation. Setup reruns Setting on the same object and creates the event balloon
 * view only once a manager is supplied. Clicks are forwarded through the public actions, which the
 * owner assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.UI;
using Peltevex.Game.EventBonusBalloon;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Http.Quest;

using State = Peltevex.Game.QuestList.Normal.ItemView.State;
using TextManager = TALVORA.uGUI.TextManager;
using SysTextManager = TALVORA.Text.Manager;

namespace Peltevex.Game.QuestList.Normal {
	/// <summary>クエスト選択子のアイテム</summary>
	public class ItemView : MonoBehaviour {
		public Action<SCQuestStory> onQuest = null;
		public Action<SCDevil> onLongPressDevil = null;
		public Action<SCPrize> onLongPressItem = null;
		public Action onClickLockOrder = null;

		[SerializeField] Transform[] trsDevilArray = null;
		[SerializeField] Button btnQuest = null;
		[SerializeField] Text txtTitle = null;
		[SerializeField] Animator anim = null;
		[SerializeField] TALVORA.uGUI.TextWithRawImage txtAp = null;
		[SerializeField] Text txtCategory = null;
		[SerializeField] Transform trsStory = null;
		[SerializeField] GameObject goLock = null;		// サブクエのロック時
		[SerializeField] Text txtLockAp = null;
		[SerializeField] GameObject goNormalOnly = null;	// 大型ボス出現時(サブクエ非解放時)
		[SerializeField] GameObject goClear = null;
		[SerializeField] Transform trsItemRoot = null;	// item
		[SerializeField] GameObject go_rwd_txt = null;	//報酬テキスト

		// イベント
		[SerializeField] Transform trsEvtRoot = null;

		[SerializeField] Transform trsCanNotTalk = null;	// 攻略できないときの会話不可マーク

		/// <summary>
		/// Holds the quest last given to Setting. The devil click handler reads this field, so it
		/// enters the quest that is current at click time.
		/// </summary>
		private SCQuestStory quest = null;

		/// <summary>報酬</summary>
		Prize.View clear_prize = null;

		//続きからを表示
		ItemStoryView story_item = null;

		// Event
		private QuestManager.View evBalloonView_ = null;

		/// <summary>クエスト</summary>
		public SCQuestStory Quest {
			get { return quest; }
		}

		/// <summary>生成するで</summary>
		public static ItemView Create(SCQuestStory quest, State state, bool is_story, Transform root, QuestManager evBalloonManager = null) {
			if (quest == null) {
				return null;
			}
			var resPath = string.Empty;
			if (quest.ctgr == 10 || quest.ctgr == 15) {
				resPath = "quest_list_drama_item";
			} else {
				resPath = "quest_list_item";
			}
			var view = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/Map/QuestList/" + resPath, root);
			view.Setting(quest, state, is_story);
			// The balloon is marked locked for any state other than Unlock, including Unknown.
			if(evBalloonManager != null) {
				view.evBalloonView_ = evBalloonManager.CreateView(
															quest,	// quest
															(state != State.Unlock),	// locked
															view.trsEvtRoot	// parent
															);
			}

			return view;
		}

		/// <summary>リセットする</summary>
		public void Setup(SCQuestStory quest, State state, bool is_story, QuestManager evBalloonManager = null) {
			if (quest == null) {
				return;
			}

			this.Setting(quest, state, is_story);

			// An existing balloon is updated even when evBalloonManager is null. Without an
			// existing balloon, one is created only when a manager is given.
			if(evBalloonView_ != null) {
				evBalloonView_.Update(quest, (state != State.Unlock), evBalloonManager);
			} else if(evBalloonManager != null) {
				evBalloonView_ = evBalloonManager.CreateView(quest, (state != State.Unlock), trsEvtRoot);
			}
		}

		/// <summary>セットアップする</summary>
		private void Setting(SCQuestStory quest, State state, bool is_story) {

			this.quest = quest;

			this.txtTitle.text = quest.name;

			// Listeners are cleared on every call so that a refresh does not add a second handler.
			// A locked quest without is_lck ends up with no handler.
			btnQuest.onClick.RemoveAllListeners();

			if (state == State.Unlock) {
				goLock.SetActive(false);
				btnQuest.gameObject.SetActive(true);
				btnQuest.onClick.AddListener(() => {
					if (onQuest != null) {
						onQuest(quest);
					}
				});
			} else {
				goLock.SetActive(true);
				txtLockAp.text = quest.ap.ToString();

				if (state == State.NormalOnly) {
					goNormalOnly.SetActive(true);
				}
				// 鍵クエAP不足時に強制フォーカスするためのボタンタップをハンドリング
				if (quest.is_lck) {
					btnQuest.onClick.AddListener(() => {
						if (onClickLockOrder != null) {
							onClickLockOrder();
						}
					});
				}
			}

			// AP消費
			TextManager.SetText(txtAp, "game_icon_num", "item_ic_ap", quest.ap.ToString());


			//報酬
			if (clear_prize != null) {
				GameObject.Destroy(clear_prize.gameObject);
				clear_prize = null;
			}
			if (quest.rwd != null) {
				this.trsItemRoot.gameObject.SetActive(true);
				clear_prize = Prize.View.Create(quest.rwd, this.trsItemRoot, null, true, false, true, -1, false, string.Empty);
				clear_prize.onClick = prize => {
					if (onLongPressItem != null) {
						onLongPressItem(prize);
					}
				};

				clear_prize.onLongPress = prize => {
					if (onLongPressItem != null) {
						onLongPressItem(prize);
					}
				};

				go_rwd_txt.SetActive(!quest.is_clr);
			} else {
				this.trsItemRoot.gameObject.SetActive(false);
				go_rwd_txt.SetActive(false);
			}

			// カテゴリ
			var categoryKey = "quest_category_";
			// Category 1 or 10 maps to main, 2 to sub, 3 or 15 to chara, 4 to event, 9 to tower
			// and 11 to leveling. Any other value looks up the bare prefix key.
			switch (quest.ctgr) {
			case 1:
			case 10:
				categoryKey += "main";
				break;
			case 2:
				categoryKey += "sub";
				break;
			case 3:
			case 15:
				categoryKey += "chara";
				break;
			case 4:
				categoryKey += "event";
				break;
			case 9:
				categoryKey += "tower";
				break;
			case 11:
				categoryKey += "leveling";
				break;
			}
			txtCategory.text = TALVORA.Text.Manager.GetText(categoryKey);

			goClear.SetActive(quest.is_clr);

			// The old continue marker is always removed, and a new one is made only when is_story
			// is true.
			if (story_item != null) {
				GameObject.Destroy(story_item.gameObject);
				story_item = null;
			}
			if (is_story) {
				story_item = ItemStoryView.Create(trsStory);
			}

			// 悪魔
			if (quest.ctgr != 10 && quest.ctgr != 15) {
				for (int i = 0; i < trsDevilArray.Length; i++) {
					if (trsDevilArray[i].childCount > 0) {
						GameObject.Destroy(trsDevilArray[i].GetChild(0).gameObject);
					}

					if (i < quest.dvls.Length) {
						var view = Game.Devil.IconSView.Create(quest.dvls[i], trsDevilArray[i]);
						view.onClick = devil => {
							// A devil tap enters the quest only when the quest is open.
							if (onQuest != null && quest.is_opn) {
								onQuest(this.quest);
							}
						};

						view.onLongPress = devil => {
							if (onLongPressDevil != null) {
								onLongPressDevil(devil);
							}
						};
					}
				}
			}

			// 攻略できない場合に表示する
			if (trsCanNotTalk != null) {
				if (trsCanNotTalk.childCount > 0) {
					for (int i = 0; i < trsCanNotTalk.childCount; i++) {
						GameObject.Destroy(trsCanNotTalk.GetChild(i).gameObject);
					}
				}

				// All old markers are removed first. A new marker appears when the quest cannot be
				// talked to or is a drama category.
				if (this.quest.is_talk == false || this.quest.ctgr == 10 || quest.ctgr == 15) {
					CannotTalk.Create(trsCanNotTalk);
				}
			}

			// アニメーション
			if (anim.enabled == false) {
				anim.enabled = true;
			}
			anim.SetTrigger("entry");
		}

		/// <summary>ステータス</summary>
		public enum State {
			Unknown = -1,
			Unlock = 0,				//通常
			Lock = 1,				//ロック
			NormalOnly = 2,			//ロック(通常のみ)
		}
	}
}
