/*
 * Drives the quick-list screen. OnStart builds the view, an info message and a back button once.
 * StartControl wires their events, and StopControl detaches most of them. A chosen quest is routed
 * by its category: story-type quests go to the Map scene, and the others go to the special dungeon
 * quest scene with a type number. Either way it uses the quick entry the model finds for that
 * quest. Long presses open devil or item detail scenes on top.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Sys.Scene;
using Peltevex.Http.Quest;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using SCQuickQuest = Peltevex.Http.Map.SCQuickQuest;

namespace Peltevex.Scenes.Map.QuickList
{
    /// <summary>
    /// クイックリスト 操作
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart()
        {
            // A second call returns early once the view exists, so the view, message and back
            // button are created only once.
            if (view_ != null)
            {
                return;
            }

            // The view is built from the model's SCQuick, so the model must already be initialized
            // at this point.
            view_ = View.Create(model_.Quick);

            var msg = TALVORA.Text.Manager.GetText("map_quick_msg");
            // The message is created in the same "quick_list" group as the view, so both are
            // removed when the scene clears that group.
            InfoView.Create(msg, "quick_list");

            //----------------
            //  戻るボタン
            btnBack_ = ButtonBack.Create(view_.transform);
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void StartControl()
        {
            // The back button and the background tap both lead to the scene's back handling.
            btnBack_.onClick = delegate ()
            {
                scene_.OnBackScene();
            };

            view_.onBack = delegate ()
            {
                scene_.OnBackScene();
            };

            //------------------
            //  クエスト選択時
            view_.onQuest = delegate (SCQuestBase quest)
            {
                // Categories 1, 2, 10, 11 and 15 are treated as story quests. The quest must
                // really be an SCQuestStory for the cast to work, and it must match a quick entry,
                // because dng.qst is read straight away.
                if (quest.ctgr == 1 || quest.ctgr == 2 || 
                    quest.ctgr == 10 || quest.ctgr == 11 || 
                    quest.ctgr == 15)
                {
                    // 通常系のクエストはマップに移動
                    SCQuickQuest dng = model_.SearchQuickQuest((SCQuestStory)quest);

                    Attribute attr = Attribute.Backable;
                    attr.arg = new Map.Argument(dng, dng.qst);

                    scene_.OnNextScene("Map", attr);
                }
                else if (quest.ctgr == 5)
                {
                    // Each special category maps to the type number passed on: 5 to 2, 6 to 1, 7
                    // to 3, 8 to 4 and 16 to 10. Any other category does nothing.
                    MoveSpDng(quest, 2);
                }
                else if (quest.ctgr == 6)
                {
                    MoveSpDng(quest, 1);
                }
                else if (quest.ctgr == 7)
                {
                    MoveSpDng(quest, 3);
                }
                else if (quest.ctgr == 8)
                {
                    MoveSpDng(quest, 4);
                }
                else if (quest.ctgr == 16)
                {
                    MoveSpDng(quest, 10);
                }
            };

            view_.onLongPressDevil = delegate (SCDevil devil)
            {
                // The devil is identified to the detail scene by its uniq value.
                var arg = new Scenes.DevilSimple.Argument(0, devil.uniq, true, false, false, true);
                scene_.OnAddScene("DevilSimple", arg);
            };

            view_.onLongPressItem = delegate (SCPrize prize)
            {
                // A null prize is ignored, so no item scene opens.
                if (prize != null)
                {
                    Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
                }
            };
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void StopControl()
        {
            // Only the back-button, quest and devil handlers are cleared. StartControl assigns
            // them again when control resumes.
            btnBack_.onClick = null;
            view_.onQuest = null;
            view_.onLongPressDevil = null;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// 特殊ダンジョンへ移動
        /// </summary>
        private void MoveSpDng(SCQuestBase quest, int sp_dng_type)
        {
            // The quest must be an SCQuestSpecialDungeon, and the model must find its log entry,
            // because dng.dng_id is read without a null check.
            SCQuestSpecialDungeon _quest = (SCQuestSpecialDungeon)quest;

            SCQuickQuest dng = model_.SearchQuickQuest(null, _quest);

            Attribute attr = Attribute.Backable;
            attr.arg = new SpecialDungeonQuest.Argument(null, null, quest.name, sp_dng_type, dng.dng_id);

            scene_.OnNextScene("SpecialDungeonQuest", attr);
        }

        //--------------
        private Scene scene_;
        /// <summary>
        /// These references are read by every handler above, so they must be set before OnStart
        /// runs.
        /// </summary>
        private Model model_;
        private View view_;
        private Peltevex.Common.UI.ButtonBack btnBack_;
    }
}
