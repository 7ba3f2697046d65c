/*
 * Drives the dungeon-select screen. OnStart opens the map main menu and, on its first call, builds
 * the view, resource bar, info banner and back button from the model. StartControl wires the
 * view's events to scene transitions, and StopControl clears the back, goto, info, moon and closed
 * handlers. Picking a floor finds its stage index, then goes to party selection, or opens the DP
 * recovery dialog when the player has no DP. If the model holds an in-game tutorial, StartControl
 * starts its drama, and OnTutorial goes straight to the first floor's battle when the drama
 * reaches its target node.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.Chat;
using Peltevex.Game.Dungeon;
using Peltevex.Game.Drama;
using Peltevex.Game.QuestList;
using Peltevex.Http.Dungeon;
using Peltevex.Http.User;
using Peltevex.Http.Prize;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.BattleDungeonParty;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
    /// コントロール
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// シーン
        /// </summary>
        private Scene scene_;
        /// <summary>
        /// モデル
        /// </summary>
        private Model model_;
        /// <summary>
        /// ビュー
        /// </summary>
        private View view_;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private ButtonBack btnBack_;

        public Control()
        {
        }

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
            Game.MainMenu.Control.Open(Game.MainMenu.Scene.Map);
            // The null check keeps the view and its companions from being built twice if OnStart
            // runs again; the chat control below is created on every call.
            if (view_ == null)
            {
                view_ = View.Create(model_.Dungeon, model_.Moon, model_.floorID);
                Game.PlayerInfo.ResourceView.Create(Game.PlayerInfo.ResourceView.TrsType.GateDungeon, view_.trsBackRoot);
                InfoView.Create(TALVORA.Text.Manager.GetText("dungeon_select_msg"), Scene.Name);

                btnBack_ = ButtonBack.Create(view_.trsBackRoot);
            }
            Game.Chat.Control.Create(Game.Chat.Scene.Normal);
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            btnBack_.onClick = () =>
            {
                scene_.OnBackScene();
            };
            view_.onGoto = (int floor) =>
            {
                // Stage index stays 0 when no stage lists the chosen floor.
                int stage_idx = 0;
                // 月蝕インデックスを探す
                for (int stage = 0; stage < model_.Dungeon.stages.Length; ++stage)
                {
                    // The break leaves only the inner floor loop, so the outer loop keeps scanning
                    // later stages and the last stage containing the floor wins; for example floor
                    // 7 listed in stages 1 and 2 gives stage_idx 2.
                    foreach (SCFloorInfo f in model_.Dungeon.stages[stage].floors)
                    {
                        if (f.num == floor)
                        {
                            stage_idx = stage;
                            break;
                        }
                    }
                }

                SCUser user = Game.PlayerInfo.Model.User;
                // Any DP above zero allows entry; no per-floor cost is compared here.
                if (user.dp > 0)
                {
                    Attribute battle_attr = Attribute.Backable;
                    // The party argument bundles the area, dungeon, moon, the resolved stage index
                    // and the floor number picked in the view.
                    battle_attr.arg = new BattleDungeonParty.Argument(model_.areaID, model_.Dungeon, model_.Moon, stage_idx, floor);
                    scene_.OnNextScene("BattleDungeonParty", battle_attr);
                }
                else
                {
                    Game.Recover.Control.Create(Game.Recover.Control.State.RecoverSelect, Game.Recover.View.Type.Dp);
                }
            };
            view_.onInfo = (int selected) =>
            {
                // Negative or too-large indices are ignored, so the stages array is never read out
                // of range.
                if (selected < 0 || selected >= model_.Dungeon.stages.Length)
                {
                    return;
                }
                SCStage stage = model_.Dungeon.stages[selected];
                scene_.OnAddScene("DungeonSelect.Info", new Info.Argument(stage.info));
            };
            view_.onMoon = (SCMoon moon) =>
            {
                MoonScheduleView.Create(moon, string.Empty);
            };
            view_.onClosed = () =>
            {
            };

            // A tutorial id of 0 counts as no tutorial. The view switches to its tutorial layout
            // before the drama starts, and the drama reports its tags to OnTutorial.
            if (model_.igt != null && model_.igt.id != 0)
            {
                view_.TutorialSet();
                ViewOnDrama.Create(model_.igt, "001", null, OnTutorial);
            }
            view_.onItem = (SCPrize prize) =>
            {
                if (prize != null)
                {
                    Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
                }
            };

            Game.Chat.Control.EnableControl();
        }

        /// <summary>
        /// 操作終了
        /// </summary>
        public void StopControl()
        {
            // Clearing the handlers stops view input from reaching the scene while control is
            // suspended; StartControl assigns them again.
            btnBack_.onClick = null;
            view_.onGoto = null;
            view_.onInfo = null;
            view_.onMoon = null;
            view_.onClosed = null;

            Game.Chat.Control.DisableControl();
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// Only the target node tag does anything. It ends the drama and goes to floor 1 of stage 0
        /// with the tutorial data attached, without the DP check done in onGoto.
        /// </summary>
        public void OnTutorial(string tag)
        {
            switch (tag)
            {
                case "tutorial_tgt_node_0":
                    ViewOnDrama.End();
                    int stage_idx = 0;
                    int floor = 1;

                    {
                       Attribute battle_attr = Attribute.Backable;
                        battle_attr.arg = new BattleDungeonParty.Argument(model_.areaID,
                             model_.Dungeon, model_.Moon, stage_idx, floor, model_.igt);
                        scene_.OnNextScene("BattleDungeonParty", battle_attr);
                    }
            		break;
            	default:
            		break;
            }
        }

    }
}
