/*
 * Lays out the quick list: the current story quest goes in one slot, and recent log entries go in
 * a fixed set of slots. Each entry is shown as a story quest row or a special dungeon row, with a
 * difficulty badge. Setup builds everything once when the view is created and plays the entry
 * animation. Row events come back through private handlers, which pass them to the public
 * callbacks. Special dungeon entries are passed on only while they are open and not expired;
 * otherwise a dialog says the entry is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common.Time;
using Peltevex.Game.QuestList.Normal;
using Peltevex.Http.Quest;
using Peltevex.Http.Map;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Game.EventBonusBalloon;

namespace Peltevex.Scenes.Map.QuickList
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// The view is created in the "quick_list" UI group and fully built before it is returned.
        /// Callbacks assigned later are still reached, because the rows call this view's handlers.
        /// </summary>
        public static View Create(SCQuick quick)
        {
            View view = Peltevex.Sys.UI.Manager.Create<View>
            (
                "Prefabs/Map/QuickList/quick_list_ui",
                null,
                "quick_list"
            );

            view.Setup(quick);

            return view;
        }

        public Action<SCQuestBase> onQuest;
        public Action<SCDevil> onLongPressDevil;
        public Action<SCPrize> onLongPressItem;
        public Action onBack;

        [SerializeField]
        private Transform trsStoryRoot;

        [SerializeField]
        private Transform[] trsLogRoot;

        [SerializeField]
        private GameObject[] logGoNormal;

        [SerializeField]
        private GameObject[] logGoHard;

        [SerializeField]
        private GameObject[] logGoManiac;

        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Button wall;

        /// <summary>
        /// One balloon manager is shared by the story row and every log row.
        /// </summary>
        private Peltevex.Game.EventBonusBalloon.QuestManager evBalloonManager_ = new Peltevex.Game.EventBonusBalloon.QuestManager();

        void Setup(SCQuick quick)
        {
            // 背景タップ
            wall.onClick.AddListener(() =>
            {
                if (onBack != null)
                {
                    onBack();
                }
            });

            // The story row is built only when both the story entry and its quest exist.
            if (quick.story != null && quick.story.qst != null)
            {
                var state = CheckState(quick.story.qst, quick.story.qst.lv);
                var qst_view = ListView.Create(quick.story.qst, state, true, trsStoryRoot, quick.story.qst.lv, evBalloonManager_);
                qst_view.onQuest = OnQuest;
                qst_view.onLongPressDevil = OnLongPressDevil;
                qst_view.onLongPressItem = delegate (SCPrize prize)
                {
                    if (onLongPressItem != null)
                    {
                        onLongPressItem(prize);
                    }
                };
            }

            // Only as many logs are shown as there are slots; extra entries are dropped.
            // quick.logs must be non-null here. Entries that are null, or that have neither qst
            // nor qsd, are skipped without touching their badges.
            for (int i = 0; i < quick.logs.Length && i < trsLogRoot.Length; ++i)
            {
                SCQuickQuest info = quick.logs[i];
                if (info == null || (info.qst == null && info.qsd == null))
                {
                    continue;
                }

                // Story-quest logs take precedence. A log with both qst and qsd is shown as a
                // story row.
                if (info.qst != null)
                {
                    var state = CheckState(info.qst, info.qst.lv);
                    var view = ListView.Create(info.qst, state, false, trsLogRoot[i], info.qst.lv, evBalloonManager_);
                    // Assigning OnQuest as a method group picks the overload that matches the
                    // row's delegate type, so story and special dungeon rows reach different
                    // handlers.
                    view.onQuest = OnQuest;
                    view.onLongPressDevil = OnLongPressDevil;
                }
                else if (info.qsd != null)
                {
                    var view = Peltevex.Game.QuestList.SpecialDungeon.ItemView.Create(info.qsd, true, trsLogRoot[i], evBalloonManager_);
                    view.onQuest = OnQuest;
                    view.onLongPressDevil = OnLongPressDevil;
                }

                // 難易度帯設定
                SettingDifficulty(i, info);
            }

            //-----------------------
            //  アニメーションを再生
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// Because Setup always passes the quest's own level, the first branch cannot match here,
        /// and the result is Unlock or Lock.
        /// </summary>
        Peltevex.Game.QuestList.Normal.ItemView.State CheckState(Http.Quest.SCQuestStory _quest, int _lv)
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

        /// <summary>
        /// クエストを選択した
        /// </summary>
        void OnQuest(SCQuestStory quest)
        {
            if (onQuest != null)
            {
                onQuest(quest);
            }
        }

        /// <summary>
        /// クエストを選択した
        /// </summary>
        void OnQuest(SCQuestSpecialDungeon quest)
        {
            if (onQuest != null)
            {
                // An end_ts of 0 is never treated as expired. For example, end_ts 1000 with client
                // time 1200 shows the dialog, and so does a closed quest.
                if ((quest.end_ts == 0 || quest.end_ts > TALVORA.Common.Time.Manager.clientTime) && quest.is_opn)
                {
                    onQuest(quest);
                }
                else
                {
                    var msg = TALVORA.Text.Manager.GetText("map_quick_close");
                    new Peltevex.Common.UI.Dialog.Control
                    (
                        string.Empty,
                        msg,
                        null,
                        null,
                        Peltevex.Common.UI.Dialog.Size.S,
                        new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close }
                    );
                }
            }
        }

        /// <summary>
        /// 詳細を見る
        /// </summary>
        /// <param name="devil"></param>
        void OnLongPressDevil(SCDevil devil)
        {
            if (onLongPressDevil != null)
            {
                onLongPressDevil(devil);
            }
        }

        /// <summary>
        /// The slot's three badges are hidden first, and then the one for the story quest's level
        /// (1, 2 or 3) is shown. Special dungeon entries, and any other level, leave all three
        /// hidden. The badge arrays must cover every slot index that is used.
        /// </summary>
        void SettingDifficulty(int idx, SCQuickQuest quest)
        {
            logGoNormal[idx].SetActive(false);
            logGoHard[idx].SetActive(false);
            logGoManiac[idx].SetActive(false);

            if (quest != null && quest.qst != null)
            {
                switch (quest.qst.lv)
                {
                    case 1:
                        logGoNormal[idx].SetActive(true);
                        break;
                    case 2:
                        logGoHard[idx].SetActive(true);
                        break;
                    case 3:
                        logGoManiac[idx].SetActive(true);
                        break;
                }
            }
        }
    }
}
