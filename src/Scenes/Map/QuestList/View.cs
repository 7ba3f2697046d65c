/*
 * Shows one dungeon's quests for a chosen difficulty in a reusable scroll list with Normal, Hard
 * and Inferno tabs. Row and button events are passed on to whoever sets the public callbacks.
 * Create instantiates the prefab and runs Setup. Setup picks the starting level, enables or locks
 * tabs by the dungeon's opened level, and installs the tab handler. Only that tab handler fills
 * the list: it filters dungeon.qsts into quest_list for the level, stores the choice in
 * preferences, and resets the scroll at the requested quest. The scroll then calls OnStartItem and
 * OnUpdateItem for each row, and these read quest_list, level and last_qst.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Peltevex.Common.Animation;
using TALVORA.uGUI;
using TALVORA.Common.Time;
using Peltevex.Scenes.Map.QuestList;
using Peltevex.Game.EventBonusBalloon;

namespace Peltevex.Scenes.Map.QuestList
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// The prefab is created in the "quest_list" UI group and set up at once, so the returned
        /// view already has its tabs and handlers wired. The caller still has to assign the public
        /// callbacks for events to reach it.
        /// </summary>
        public static View Create(Peltevex.Http.Map.SCDungeon dungeon, int questID, Peltevex.Http.Map.SCQuickQuest quest, bool is_char_quest, int force_level)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>
            (
                "Prefabs/Map/QuestList/quest_list_ui",
                null,
                "quest_list"
            );

            view.Setup(dungeon, questID, quest, is_char_quest, force_level);

            return view;
        }

        /// <summary>
        /// Every row and button handler null-checks these before calling them, so an unassigned
        /// callback simply drops the event.
        /// </summary>
        public Action<Peltevex.Http.Quest.SCQuestStory> onQuest;
        public Action<Peltevex.Http.Map.SCDungeon> onDrop;
        public Action<Peltevex.Http.Devil.SCDevil> onLongPressDevil;
        public Action onSetting;
        public Action<Peltevex.Http.Prize.SCPrize> onLongPressItem;
        public Action onBack;
        public Action onClickLockHard;
        public Action onClickLockInferno;
        public Action onClickLockOrder;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Peltevex.Common.UI.Tab tab;

        [SerializeField]
        private GameObject goSelectableNormal;

        [SerializeField]
        private GameObject goSelectableHard;

        [SerializeField]
        private GameObject goSelectableInferno;

        [SerializeField]
        private Button btnLockHard;

        [SerializeField]
        private Button btnLockInferno;

        [SerializeField]
        private Button btnDrop;

        [SerializeField]
        private Button btnSetting;

        [SerializeField]
        private EventReceiver evtAnim;

        [SerializeField]
        private ReuseScroll rscrV;

        [SerializeField]
        private Button wall;

        /// <summary>
        /// One balloon manager is shared by every row this view sets up or refreshes.
        /// </summary>
        private Peltevex.Game.EventBonusBalloon.QuestManager evBalloonManager_ = new Peltevex.Game.EventBonusBalloon.QuestManager();
        /// <summary>
        /// Holds the dungeon's full quest array for all levels. CreateList filters it, so it must
        /// be set before the first CreateList call.
        /// </summary>
        private Peltevex.Http.Quest.SCQuestStory[] stock_quest_list = null;
        /// <summary>
        /// Holds the quests of the current level only, in the order they appear in the full array;
        /// row indexes from the scroll refer to this array.
        /// </summary>
        private Peltevex.Http.Quest.SCQuestStory[] quest_list = null;
        /// <summary>
        /// Holds the difficulty in use, from 1 to 3. It is kept in step with the selected tab and
        /// is passed to CheckState for every row.
        /// </summary>
        private int level = 1;
        /// <summary>
        /// Holds only the row most recently started or updated, because each scroll callback
        /// overwrites it.
        /// </summary>
        private Peltevex.Game.QuestList.Normal.ListView item = null;
        /// <summary>
        /// When set, this is the quest whose row is marked as last played. It stays null while
        /// every listed quest is open.
        /// </summary>
        private Peltevex.Http.Quest.SCQuestStory last_qst = null;

        /// <summary>
        /// Replays the entry animation, but does nothing while the view is not active in the
        /// hierarchy.
        /// </summary>
        public void Restart()
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Attaches a tutorial target tag to tab 1 so another flow can point at it;
        /// EndIgtQuestLevel removes the tag again.
        /// </summary>
        public void SetupIgtQuestLevel()
        {
            this.tab.SetTag(1, "tutorial_tgt_node_0");
        }

        public void EndIgtQuestLevel()
        {
            this.tab.ResetTag(1);
        }

        /// <summary>
        /// The reusable scroll calls this for a row's first use. Indexes past quest_list are
        /// ignored. Because row objects are reused, all four callbacks are reassigned on each call
        /// so that they point to this view.
        /// </summary>
        public void OnStartItem(int idx, GameObject go)
        {
            if (idx >= quest_list.Length)
            {
                return;
            }

            item = go.GetComponent<Peltevex.Game.QuestList.Normal.ListView>();
            item.onQuest = delegate(Peltevex.Http.Quest.SCQuestStory _quest)
            {
                if (this.onQuest != null)
                {
                    this.onQuest(_quest);
                }
            };

            item.onLongPressDevil = delegate(Peltevex.Http.Devil.SCDevil devil)
            {
                if (this.onLongPressDevil != null)
                {
                    this.onLongPressDevil(devil);
                }
            };

            item.onLongPressItem = delegate(Peltevex.Http.Prize.SCPrize prize)
            {
                if (this.onLongPressItem != null)
                {
                    this.onLongPressItem(prize);
                }
            };

            item.onClickLockOrder = delegate
            {
                if (this.onClickLockOrder != null)
                {
                    this.onClickLockOrder();
                }
            };

            // State and the last-played flag are recomputed from the current level and last_qst
            // every time, so a tab change is reflected once rows are started again.
            var state = CheckState(quest_list[idx], level);
            var is_last_play = last_qst != null && quest_list[idx].id == last_qst.id;

            item.Setup(quest_list[idx], state, is_last_play, -1, evBalloonManager_);
        }

        /// <summary>
        /// Matches OnStartItem, but calls Refresh on an existing row instead of Setup, and it does
        /// not pass the extra argument Setup takes.
        /// </summary>
        public void OnUpdateItem(int idx, GameObject go)
        {
            if (idx >= quest_list.Length)
            {
                return;
            }

            item = go.GetComponent<Peltevex.Game.QuestList.Normal.ListView>();
            item.onQuest = delegate(Peltevex.Http.Quest.SCQuestStory _quest)
            {
                if (this.onQuest != null)
                {
                    this.onQuest(_quest);
                }
            };

            item.onLongPressDevil = delegate(Peltevex.Http.Devil.SCDevil devil)
            {
                if (this.onLongPressDevil != null)
                {
                    this.onLongPressDevil(devil);
                }
            };

            item.onLongPressItem = delegate(Peltevex.Http.Prize.SCPrize prize)
            {
                if (this.onLongPressItem != null)
                {
                    this.onLongPressItem(prize);
                }
            };

            item.onClickLockOrder = delegate
            {
                if (this.onClickLockOrder != null)
                {
                    this.onClickLockOrder();
                }
            };

            var state = CheckState(quest_list[idx], level);
            var is_last_play = last_qst != null && quest_list[idx].id == last_qst.id;

            item.Refresh(quest_list[idx], state, is_last_play, evBalloonManager_);
        }

        /// <summary>
        /// Setup sets the order of precedence for the level: the quick quest's own level first,
        /// then the saved preference (1 if nothing is saved), then a non-zero force_level. The
        /// result is capped at the dungeon's opened level. For example, with a saved value of 3,
        /// force_level 0 and opn_lv 2, level becomes 2.
        /// </summary>
        void Setup(Peltevex.Http.Map.SCDungeon dungeon, int questID, Peltevex.Http.Map.SCQuickQuest quest, bool is_char_quest, int force_level)
        {
            if (quest != null && quest.qst != null)
            {
                level = quest.qst.lv;
            }
            else
            {
                level = Peltevex.Common.Static.getPrefInt(Peltevex.Common.Static.PrefKey.QuestLevel, 1);
            }
            if (force_level != 0)
            {
                level = force_level;
            }
            // Only an upper cap is applied, so a level above what the dungeon has opened is never
            // shown.
            if (level > dungeon.opn_lv)
            {
                level = dungeon.opn_lv;
            }

            // For character quests the drop button is hidden, but its listener is still added.
            btnDrop.gameObject.SetActive(!is_char_quest);
            btnDrop.onClick.AddListener(delegate
            {
                if (onDrop != null)
                {
                    onDrop(dungeon);
                }
            });

            btnSetting.onClick.AddListener(delegate
            {
                if (onSetting != null)
                {
                    onSetting();
                }
            });

            wall.onClick.AddListener(delegate
            {
                if (onBack != null)
                {
                    onBack();
                }
            });

            //-----------------------------
            //  タグ切り替え設定
            //-----------------------------
            switch (dungeon.opn_lv)
            {
                // Tabs beyond the opened level get a lock overlay and are disabled. With any
                // opn_lv other than 1, 2 or 3, none of the selectable objects are turned on here.
                case 1:
                    goSelectableNormal.SetActive(true);
                    LockHard();
                    LockInferno();
                    break;
                case 2:
                    goSelectableNormal.SetActive(true);
                    goSelectableHard.SetActive(true);
                    LockInferno();
                    break;
                case 3:
                    goSelectableNormal.SetActive(true);
                    goSelectableHard.SetActive(true);
                    goSelectableInferno.SetActive(true);
                    break;
            }

            // Each tab index maps to level index plus 1. The handler saves that level as the
            // preference, rebuilds the list and resets the scroll, so switching tabs fully
            // replaces the visible rows.
            tab.onChangeTab = delegate (int _idx)
            {
                switch (_idx)
                {
                    case 0:
                        level = 1;
                        break;
                    case 1:
                        level = 2;
                        break;
                    case 2:
                        level = 3;
                        break;
                }

                // 難易度を選択したら記録する
                Peltevex.Common.Static.setPrefInt(Peltevex.Common.Static.PrefKey.QuestLevel, level);

                // CreateList never returns null, so the null checks that follow always pass.
                quest_list = CreateList(level);

                // If any quest in the level is still closed, the last open quest is marked as last
                // played. For example, with open flags [true, true, false], the quest at index 1
                // is marked.
                if (quest_list != null && Array.Exists(quest_list, T => T.is_opn == false))
                {
                    // 未開放のクエストが有ったら、最終開放クエストの前を最後にプレイしましたを付ける
                    last_qst = Array.FindLast(quest_list, T => T.is_opn);
                }

                // Finds the row to scroll to. If questID is open, that row is used. If it is
                // closed, the nearest open row before it is used. In every other case the scroll
                // starts at 0. Example: ids [10, 11, 12] with open flags [T, T, F] and questID 12
                // give top_idx 1.
                int top_idx = 0;
                for (int i = 0; i < quest_list.Length; ++i)
                {
                    if (quest_list[i].id == questID)
                    {
                        if (quest_list[i].is_opn)
                        {
                            top_idx = i;
                        }
                        else
                        {
                            // The search steps back one so that it starts at the row just before
                            // the closed quest. When that quest is first in the list, j starts at
                            // -1 and top_idx stays 0.
                            --i;
                            for (int j = i; j >= 0; --j)
                            {
                                if (quest_list[j].is_opn)
                                {
                                    top_idx = j;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }

                // The scroll is cleared first so that rows built for the previous level are not
                // kept when the new count and start row are applied.
                rscrV.Clear();
                rscrV.Setup(quest_list.Length, top_idx);
            };

            // Converts the starting level into its tab index. Any level outside 1 to 3 leaves tab
            // 0.
            int tab_idx = 0;
            switch (level)
            {
                case 1:
                    tab_idx = 0;
                    break;
                case 2:
                    tab_idx = 1;
                    break;
                case 3:
                    tab_idx = 2;
                    break;
            }
            // The starting tab is selected only when the animation fires its event. Until then the
            // scroll has not been given a row count.
            evtAnim.onEvent = delegate (int value)
            {
                tab.SetOn(tab_idx);
            };

            //---------
            stock_quest_list = dungeon.qsts;

            //-------
            quest_list = CreateList(level);

            // Like the tab handler, this sets last_qst for the starting level. It must run after
            // stock_quest_list is assigned, because CreateList reads it.
            if (quest_list != null && Array.Exists(quest_list, T => T.is_opn == false))
            {
                // 未開放のクエストが有ったら、最終開放クエストの前を最後にプレイしましたを付ける
                last_qst = Array.FindLast(quest_list, T => T.is_opn);
            }

            //----
            rscrV.onStartItem = OnStartItem;
            // From here on, row callbacks read whatever quest_list, level and last_qst hold at the
            // moment the scroll asks for a row.
            rscrV.onUpdateItem = OnUpdateItem;

            //-----------------------
            //  アニメーションを再生
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Rules are checked in order. First, when viewing a level other than 1, a level-1 quest
        /// whose ctgr is not 1 is NormalOnly. Next, a quest of the viewed level is Unlock if open
        /// and Lock if not. Anything else is Unknown. For example, _lv 2 with a closed level-2
        /// quest gives Lock.
        /// </summary>
        Peltevex.Game.QuestList.Normal.ItemView.State CheckState(Peltevex.Http.Quest.SCQuestStory _quest, int _lv)
        {
            if (_lv != 1)
            {
                if (_quest.lv == 1 && _quest.ctgr != 1)
                {
                    return Peltevex.Game.QuestList.Normal.ItemView.State.NormalOnly;
                }
            }

            if (_quest.lv == _lv)
            {
                if (_quest.is_opn)
                {
                    return Peltevex.Game.QuestList.Normal.ItemView.State.Unlock;
                }
                else
                {
                    return Peltevex.Game.QuestList.Normal.ItemView.State.Lock;
                }
            }
            return Peltevex.Game.QuestList.Normal.ItemView.State.Unknown;
        }

        // クエストを抜粋
        Peltevex.Http.Quest.SCQuestStory[] CreateList(int lv)
        {
            // Returns a new array, empty when no quest has that level, so the callers can index
            // and take Length without checking for null.
            List<Peltevex.Http.Quest.SCQuestStory> qst_list = new List<Peltevex.Http.Quest.SCQuestStory>();

            for (int i = 0; i < stock_quest_list.Length; ++i)
            {
                if (stock_quest_list[i].lv == lv)
                {
                    qst_list.Add(stock_quest_list[i]);
                }
            }

            return qst_list.ToArray();
        }

        //  ロック画面系
        void LockHard()
        {
            // Shows the Hard lock overlay and wires it to onClickLockHard, then disables tab 1 so
            // that the level cannot be selected.
            btnLockHard.gameObject.SetActive(true);
            btnLockHard.onClick.AddListener(delegate ()
            {
                if (onClickLockHard != null)
                {
                    onClickLockHard();
                }
            });
            tab.Disable(1);
        }

        void LockInferno()
        {
            // Shows the Inferno lock overlay and wires it to onClickLockInferno, then disables tab
            // 2.
            btnLockInferno.gameObject.SetActive(true);
            btnLockInferno.onClick.AddListener(delegate ()
            {
                if (onClickLockInferno != null)
                {
                    onClickLockInferno();
                }
            });
            tab.Disable(2);
        }
    }
}
