/*
 * Drives the confirmation step before ingredient devils and items are spent on skill points. It
 * builds the confirm view from the model in the scene argument and binds its Yes, No and back
 * handlers. On Yes it checks the ingredients for warning conditions before moving to the
 * DoSkillPoint scene. The scene's control phases call StartControl and StopControl, which bind and
 * clear the handlers; the coroutine clears them while a dialog is open and rebinds them if the
 * player cancels. When the tutorial is active, a tap on its target presses the view's Yes button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Game.Devil;
using Peltevex.Scenes.SkillPoint.Confirm;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.SkillPoint.Confirm
{
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// Owning scene; its argument carries the shared Model that the skill point list scene
        /// filled in.
        /// </summary>
        private Scene scene_;

        private View view_;

        private Peltevex.Common.UI.ButtonBack btnBack_;

        /// <summary>
        /// Canvas object tagged fusion_ui, found once and cached. StartControl shows it, OnEnd
        /// hides it, and Yes clears its SkillPoint.View's Rscr.
        /// </summary>
        private GameObject skill_point_ui;

        public void OnInit()
        {
        }

        public void OnStart(string addSceneId)
        {
            if (view_ == null)
            {
                Model m = scene_.argument.model;
                view_ = View.Create(
                    m,
                    m.base_devil, m.ingr_devils, m.ingredient_devil_item
                );
                view_.onLongPressItem = OnLongPressItem;

                btnBack_ = Peltevex.Common.UI.ButtonBack.Create(view_.transform);
            }
            // select重ねとか使用時
            else if (addSceneId != "DevilSimple" && addSceneId != "ItemSimple")
            {
                // Returning from DevilSimple or ItemSimple only closes an overlay drawn over this
                // view, so the view is left as it is. Any other return reactivates it and replays
                // Restart.
                view_.gameObject.SetActive(true);
                view_.Restart();
            }

            // Runs on every start while the model is in tutorial mode. It tags the Yes button and
            // opens the drama, routing its end and tap callbacks back to the view.
            if (scene_.argument.model.isTutorial)
            {
                int idx = 0;
                view_.OnDramaStart(idx, View.DramaType.Tutorial);

                Game.Drama.ViewOnDrama.Create(
                    scene_.argument.model.igt, "004",
                    (is_skip) =>
                    {
                        OnTutorialEnd(idx);
                    },
                    (tag) =>
                    {
                        OnTutorialTap(tag);
                    });
            }
        }

        public void StartControl()
        {
            // Back
            btnBack_.onClick = () => { scene_.OnBackScene(); };

            if (skill_point_ui == null) skill_point_ui = GameObject.FindWithTag("fusion_ui");
            if (skill_point_ui != null) skill_point_ui.GetComponent<Canvas>().enabled = true;

            // Yes clears the list view's Rscr before the warning coroutine runs.
            view_.onClickYes = () =>
            {
                skill_point_ui.GetComponent<Peltevex.Scenes.SkillPoint.View>().Rscr.Clear();
                StartCoroutine(SkillPointProc());
            };
            view_.onClickNo = () => { scene_.OnBackScene(); };
        }

        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onClickYes = null;
            view_.onClickNo = null;
        }
        
        public void OnEnd(string addSceneId)
        {
            if (addSceneId != "DevilSimple" && addSceneId != "ItemSimple")
            {
                view_.End();
                view_.gameObject.SetActive(false);

                if (skill_point_ui != null) skill_point_ui.GetComponent<Canvas>().enabled = false;
            }
        }

        /// <summary>
        /// A long press opens an overlay scene: devils go to DevilSimple, and items go to
        /// ItemSimple with their Prize. These are the same overlay ids that OnStart and OnEnd leave
        /// the view alone for.
        /// </summary>
        private void OnLongPressItem(SCDevil devil)
        {
            if (!devil.isItem)
            {
                scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true));
            }
            else
            {
                scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.Prize, false));
            }
        }

        IEnumerator SkillPointProc()
        {
            // Handlers are cleared first so Yes, No or back can't fire again while the coroutine
            // or its dialog is running.
            StopControl();

            Model model = scene_.argument.model;
            long[] devils = model.ingr_devils;

            bool warn_rare = model.IsIncludeRare(devils);
            bool warn_lv = model.IsIncludeLv(devils);
            bool warn_awaken = model.IsIncludeAwaken(devils);
            bool warn_maga = model.IsIncludeMaga(devils);
            bool warn_sk_pt = model.IsIncludeSkillPoint(devils);
            bool warn_sk_ln = model.IsIncludeSkillLearn(devils);
            bool warn_party = model.IsIncludeParty(devils);
            bool warn_dispatch = model.IsIncludeDispatch(devils);
            // ok is true only when no check flags anything, and in that case the dialog is
            // skipped.
            bool ok = !warn_rare && !warn_lv && !warn_awaken && !warn_maga && !warn_sk_pt && !warn_sk_ln && !warn_party && !warn_dispatch;

            if (!ok)
            {
                // The message is the base warning text followed by one text per flagged condition.
                // For example, rare plus party gives base + rare + party.
                string warn_msg = TALVORA.Text.Manager.GetText("learn_point_devil_warning_msg");
                if (warn_rare) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_rare", Peltevex.Scenes.SkillPoint.Model.DEVIL_RARITY_WARN);
                if (warn_lv) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_lv");
                if (warn_awaken) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_awaken");
                if (warn_maga) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_maga");
                if (warn_sk_pt) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_pt");
                if (warn_sk_ln) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_sk_ln");
                if (warn_party) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_party");
                if (warn_dispatch) warn_msg += TALVORA.Text.Manager.GetText("devil_warning_dispatch");

                bool close = false;
                new Peltevex.Common.UI.Dialog.Control(
                                TALVORA.Text.Manager.GetText("learn_point_devil_warning_title"),
                                warn_msg,
                                null,
                                (_idx) =>
                                {
                                    // Only index 1 confirms; any other index closes the dialog
                                    // with ok still false.
                                    if (_idx == 1) ok = true;
                                    close = true;
                                },
                                Size.Auto,
                                Button.Cancel, Button.Ok
                            );
                while (!close) yield return null;
            }

            // A confirmed selection moves on to DoSkillPoint with the same model. A declined one
            // rebinds the handlers so this screen accepts input again.
            if (ok)
            {
                var a = new Peltevex.Scenes.SkillPoint.DoSkillPoint.Argument(scene_.argument.model);
                scene_.OnNextScene("SkillPoint.DoSkillPoint", a);
            }
            else
            {
                StartControl();
            }
        }

        /// <summary>
        /// Tutorial taps are forwarded to the view for drama index 0, which presses Yes when the
        /// tag matches.
        /// </summary>
        private void OnTutorialTap(string tag)
        {
            int idx = 0;
            view_.InvokeDramaTap(idx, tag);
        }

        private void OnTutorialEnd(int idx)
        {
            view_.OnDramaEnd(idx, View.DramaType.Tutorial);
        }
    }
}
