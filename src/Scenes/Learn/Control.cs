/*
 * Runs the skill-learn selection screen. On first entry OnStart sorts and filters the Model (with
 * tutorial defaults) and builds the View and its info bar. On later entries the returning scene
 * name decides whether to restart the view or just refresh it. StartControl wires the view's
 * callbacks to handlers that open sub-scenes through scene_, and StopControl unwires them. OnEnd
 * keeps the view alive for the detail and dialog sub-scenes. In a tutorial, dramas are chained by
 * an index that advances as each one ends.
 */
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using System;
using System.Collections;
using UnityEngine;
using Peltevex.Game;

namespace Peltevex.Scenes.Learn
{
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        // View.
        private View view_;

        //Tutorial
        private Peltevex.Game.InfoBarView info_bar;

        /// <summary>
        /// Step number of the current tutorial drama, turned into a three-digit string for the view
        /// and drama calls.
        /// </summary>
        private int tutorial_idx;

        // static
        public static Transform SceneObject;

        public void OnInit()
        {
        }

        public void OnStart(string addSceneName)
        {
            Peltevex.Game.Chat.Control.Close();
            Peltevex.Game.MainMenu.Control.Remove();

            // A null view means first entry; otherwise this is a return from another scene.
            if (view_ == null)
            {
                GameObject obj = GameObject.FindGameObjectWithTag("scene");
                if (obj != null)
                {
                    SceneObject = obj.transform;
                }

                // The tutorial forces order sort, descending, with no filter, so the list is
                // predictable.
                if (model_.isTutorial)
                {
                    model_.SetOrder(false);
                    model_.SortIndex = Peltevex.Game.DevilList.Model.Sort.Order;
                    model_.FilterIndex = 0;
                }
                model_.SortAndFilter();

                if (model_.isTutorial)
                {
                    // After sorting, the tutorial's base devil is marked as selected.
                    long[] selected = new long[] { model_.ingame_base };
                    model_.SortSelected(selected);
                }

                // インスタンス生成.
                view_ = View.Create(
                    model_,
                    model_.Devils,
                    model_.SortName,
                    model_.EnableFilter);

                    // The info bar is parented to the view, and StopControl closes it.
                    info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("learn_info_1"), view_.transform);

                view_.ScreenInfoUpdate();
            }
            else
            {
                // These names match the cases OnEnd leaves alone, so returning from them skips the
                // full restart.
                if (addSceneName != "DevilSimple" &&
                     addSceneName != "DevilSkillSimple" &&
                     addSceneName != "Dialog" &&
                     addSceneName != "Learn.Confirm" &&
                     addSceneName != "ItemSimple")
                {   // scope外の画面から帰ってきた場合
                    // Re-enables the canvas that OnEnd's default case disabled.
                    view_.GetComponent<Canvas>().enabled = true;
                    view_.Restart();
                }
                else
                {
                    // scope内の画面(DevilSimpleなど)から帰ってきた場合
                    if (addSceneName == "Learn.Confirm")
                    {
                        view_.Show();

                        // Coming back from confirmation, the view is shown and devil selectability
                        // is rechecked for the current mode.
                        view_.DevilSelectableCheck(view_.mode, null);
                    }

                    // A devil changed in a sub-scene is applied once and then cleared, so it is
                    // not reapplied on the next return.
                    if (model_.updateDevil != null)
                    {
                        view_.UpdateDevil(model_.updateDevil);

                        model_.updateDevil = null;
                    }
                }

            }

            // 土曜ドラマ用初期化
            if (model_.isTutorial)
            {
                // Ids 305 and 318 pick different start steps; any other id leaves tutorial_idx as
                // it was.
                switch (model_.igt.id)
                {
                    case 305:
                        tutorial_idx = Learn.Model.LEARN_TUTORIAL_START_IDX;
                        break;
                    case 318:
                        tutorial_idx = Learn.Model.MULTI_TUTORIAL_START_IDX;
                        break;
                }
                TutorialStartNext();
            }
        }

        public void Reset()
        {
            view_.Reset();
        }

        // 「戻る」ハンドリング.
        public bool OnBack()
        {
            // With no view yet, back is not handled here.
            if (view_ == null)
            {
                return false;
            }
            return view_.OnBack();
        }

        // 操作開始.
        public void StartControl()
        {
            // Each handler set here is cleared again in StopControl.
            view_.onClickFilter = OnClickFilter;
            view_.onLearnSelected = OnClickOk;
            view_.onClickBack = OnClickBack;
            view_.onLongPressDevil = OnLongPressDevil;
            view_.onLongPressItem = OnLongPressItem;
            view_.onLongPressSkill = OnLongPressSkill;
            view_.onLongPressSkillBase = OnLongPressSkillBase;
            view_.onSameDevil = SameDevilProc;
        }

        // 操作停止.
        public void StopControl()
        {
            view_.onClickFilter = null;
            view_.onLearnSelected = null;
            view_.onClickBack = null;
            view_.onLongPressDevil = null;
            view_.onLongPressItem = null;
            view_.onLongPressSkill = null;
            view_.onLongPressSkillBase = null;
            view_.onSameDevil = null;

            // 画面終了時に伴いinfo閉じる
            if (info_bar != null)
            {
                // Dropping the reference after closing keeps a second StopControl from closing it
                // again.
                info_bar.Close();
                info_bar = null;
            }
        }

        // 終了.
        public void OnEnd(string nextSceneId)
        {
            // Detail and dialog scenes sit on top, so the view is left as it is; any other scene
            // hides its canvas, and OnStart restarts it on return.
            switch (nextSceneId)
            {
                case "Dialog":
                case "DevilSkillSimple":
                case "ItemSimple":
                case "DevilSimple":
                    break;
                case "Learn.Confirm":
                    view_.End();
                    break;
                default:
                    view_.GetComponent<Canvas>().enabled = false;
                    break;
            }
        }

        private struct DialogButtonParam
        {
            public ButtonCommon.Size size;
            public ButtonCommon.Color color;
            public string text;

            public DialogButtonParam(ButtonCommon.Size size, ButtonCommon.Color color, string text)
            {
                this.size = size;
                this.color = color;
                this.text = text;
            }
        }

        /// <summary>
        /// Builds one dialog button per parameter, in the same order.
        /// </summary>
        private static Peltevex.Common.UI.Dialog.Button[] CreateDialogButton(DialogButtonParam[] btn)
        {
            Peltevex.Common.UI.Dialog.Button[] ret = new Peltevex.Common.UI.Dialog.Button[btn.Length];
            for (int i = 0; i < btn.Length; ++i)
            {
                ret[i] = new Peltevex.Common.UI.Dialog.Button();
                ret[i].size = btn[i].size;
                ret[i].color = btn[i].color;
                ret[i].text = btn[i].text;
            }
            return ret;
        }

        // 同じ悪魔No.の悪魔使用時の処理
        private IEnumerator SameDevilProc(Action<int> replyAction)
        {
            // 警告を出して同じ悪魔を使うか確認
            int rep = -1;
            // Buttons in order: cancel (blue), then OK (yellow).
            Peltevex.Scenes.Dialog.Argument arg = new Peltevex.Scenes.Dialog.Argument(
                null,
                TALVORA.Text.Manager.GetText("learn_same_devil_warn"),
                Peltevex.Common.UI.Dialog.Size.S,
                (int id) =>
                {
                    rep = id;
                },
                CreateDialogButton(new DialogButtonParam[]{
                    new DialogButtonParam(Common.UI.ButtonCommon.Size.Medium, Common.UI.ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("common_cancel")),
                    new DialogButtonParam(Common.UI.ButtonCommon.Size.Medium, Common.UI.ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("common_ok"))
                }));
            scene_.OnAddScene("Dialog", arg);
            while (rep == -1)
            {
                yield return null;
            }

            // 通常通り転生
            replyAction(rep);
        }

        private void OnClickOk()
        {
            Scenes.Learn.Confirm.Argument arg;
            // The confirmation scene gets the shared model, from which its view reads the selected
            // devils and skill.
            arg = new Scenes.Learn.Confirm.Argument(model_);
            scene_.OnAddScene("Learn.Confirm", arg);
        }

        private void OnClickBack()
        {
            // The view gets first chance at back; only when it declines does the scene go back.
            if (!view_.OnBack())
            {
                scene_.OnBackScene();
            }
        }

        // フィルタボタンが押されたときの処理.
        private void OnClickFilter()
        {
            Peltevex.Scenes.SortFilter.Argument arg = null;

            // Skill mode uses the skill sort and filter settings; devil mode passes the same
            // FilterIndex for all four filter tabs.
            if (view_.mode == View.Mode.skill)
            {
                arg = Peltevex.Scenes.SortFilter.Argument.Create(model_.skillSortItems,
                    (int)model_.SkillSortIndex,
                    model_.IsSkillAscend,
                    model_.SkillFilterIndex,
                    model_.skillFilterItems,
                    string.Empty,
                    model_.skillFilterMsg,
                    0,
                    1,
                    null);
            }
            else
            {
                arg = Peltevex.Scenes.SortFilter.Argument.Create(model_.sortItems,
                     (int)model_.SortIndex,
                     model_.IsAscend,
                     (int)model_.FilterType,
                     false,
                     model_.FilterIndex,
                     model_.filterItems1,
                     model_.filterTab1,
                     model_.FilterIndex,
                     model_.filterItems2,
                     model_.filterTab2,
                     model_.FilterIndex,
                     model_.filterItems3,
                     model_.filterTab3,
                     model_.FilterIndex,
                     model_.filterItems4,
                     model_.filterTab4,
                     model_.filterMsg);
            }
            scene_.OnAddScene("SortFilter", arg);
        }

        // 悪魔がロングプレスされたときの処理.
        private void OnLongPressDevil(SCDevil devil)
        {
            scene_.OnAddScene("DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, true));
        }

        // アイテムがロングプレスされたときの処理.
        private void OnLongPressItem(SCDevil devil)
        {
                        // Skill-card learn items show their skill-card prize; other items show
                        // their regular prize.
                        if (model_.IsItemTypeByDevilId(devil.id, (int)Peltevex.Http.Item.SCDevilItem.DevilItemType.SKILL_CARD_LEARN))
            {
                scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(devil.PrizeSkillCard, false));
            }
            else
            {
                scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(devil.Prize, false));
            }
        }

        //スキルがロングプレスされた時の処理
        private void OnLongPressSkill(SCSkill skill, bool is_awk)
        {
            scene_.OnAddScene("DevilSkillSimple",
                new DevilSkillSimple.Argument(skill, is_awk));
        }



        private void OnLongPressSkillBase(Peltevex.Http.DevilSkill.SCBD bd)
        {
            // The detail screen needs an SCSkill, so one is built from the master id at level 1,
            // not awakened.
            SCSkill skill = new SCSkill();
            skill.id = bd.id;
            skill.lv = 1;
            scene_.OnAddScene("DevilSkillSimple",
                new DevilSkillSimple.Argument(skill, false));
        }

        private string TutorialIndex(int idx)
        {
            // Zero-pads to three digits, for example 7 becomes "007".
            return string.Format("{0:D3}", idx);
        }

        /// <summary>
        /// Tells the view a drama is starting, then opens the drama overlay. Only the id 318 path
        /// forwards the skip flag to OnTutorialEnd.
        /// </summary>
        private void TutorialStartNext()
        {
            string char_idx = TutorialIndex(tutorial_idx);
            view_.OnTutorialDramaStart(char_idx);

            if (model_.igt.id == 318)
            {
                // ドラマチュートリアルマルチ合体このタイミングで開始
                Game.Drama.ViewOnDrama.Create(
                        model_.igt,
                        char_idx,
                       (bool is_skip) => { OnTutorialEnd(char_idx, is_skip); },
                       OnTutorialTap,
                       OnTutorialEvent,
                        false,
                        TALVORA.uGUI.Layer.Overlay,
                        false);
            }
            else
            {
                Game.Drama.ViewOnDrama.Create(
                        model_.igt,
                        char_idx,
                       (bool is_skip) => { OnTutorialEnd(char_idx); },
                       OnTutorialTap,
                       OnTutorialEvent,
                        false,
                        TALVORA.uGUI.Layer.Overlay,
                        false);
            }
        }

        private void OnTutorialTap(string tag)
        {
            string char_idx = TutorialIndex(tutorial_idx);
            view_.InvokeDramaTap(char_idx, tag);
        }

        private void OnTutorialEnd(string idx, bool is_skip = false)
        {
            switch (model_.igt.id)
            {
                case 305:
                    // For 305 each drama's end advances the step and starts the next, so they
                    // chain.
                    tutorial_idx++;
                    TutorialStartNext();
                    break;
                case 318:
                    // 前の演出終了コールバック
                    view_.OnTutorialDramaEnd(idx);

                    // For 318 the end and skip flag are reported, then igt is cleared.
                    Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
                    model_.igt = null;
                    break;
            }
        }

        private void OnTutorialEvent(string[] param)
        {
            string char_idx = TutorialIndex(tutorial_idx);
            view_.OnTutorialEvent(char_idx, param);

        }

        // Unity

        private void OnDestroy()
        {
            // Clears the static reference so a destroyed scene object is not read later.
            SceneObject = null;
        }
    }
}
