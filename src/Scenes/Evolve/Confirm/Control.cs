/*
 * Drives the evolve confirmation screen from the Model in the scene's argument. The first OnStart
 * builds the view, a gold resource dialog and a back button. Later starts restart the view unless
 * the scene just returned from a DevilSimple or ItemSimple overlay, and OnEnd hides it under the
 * same rule. StartControl wires the back and yes buttons; the yes path runs EvolveProc, which
 * warns about flagged ingredients and then either adds the Evolve.DoEvolve scene or restores
 * control. A long press opens the detail overlay for the pressed entry.
 */
using Peltevex.Game.Drama;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using Peltevex.Common.UI;
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Scenes.Evolve.Confirm
{
    /// <summary>
    /// コントロールクラス.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_;
        private View view_;
        private ButtonBack btnBack_;
        /// <summary>
        /// Object tagged "fusion_ui", looked up lazily. Its Canvas is enabled while this screen is
        /// controlled and disabled in OnEnd, and the yes handler clears the scroll list of its
        /// Scenes.Evolve.View.
        /// </summary>
        private GameObject evolve_ui = null;
        
        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart(string addSceneId)
        {
            if (view_ == null)
            {
                Model m = scene_.argument.model;
                view_ = View.Create(m, m.ingredient_devil, m.ingredient_devil_item);
                view_.onLongPressItem = this.OnLongPressItem;
                ResourceView.CreateDialog(ResourceType.Gold, view_.ResourceRoot);

                btnBack_ = ButtonBack.Create(view_.transform);
            }
            else
            {
                // addSceneId holds the last scene Confirm.Scene added; detail overlays leave the
                // view active, so only other returns reactivate and restart it.
                if (addSceneId != "DevilSimple" && addSceneId != "ItemSimple")
                {
                    view_.gameObject.SetActive(true);
                    view_.Restart();
                }
            }

            // In the tutorial, drama index 0 is started on the view, and its taps and end are
            // routed back through OnTutorialTap and OnTutorialEnd.
            if (scene_.argument.model.isTutorial)
            {
                int idx = 0;
                view_.OnDramaStart(idx, View.DramaType.Tutorial);
                ViewOnDrama.Create(scene_.argument.model.igt, "006", (is_skip) => OnTutorialEnd(idx), OnTutorialTap);
            }
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            btnBack_.onClick = () => scene_.OnBackScene();
            
            if (evolve_ui == null)
            {
                evolve_ui = GameObject.FindWithTag("fusion_ui");
            }
            
            if(evolve_ui != null)
            {
                evolve_ui.GetComponent<Canvas>().enabled = true;
            }
            
            // The yes handler clears the fusion_ui scroll list, then runs EvolveProc as a
            // coroutine on this component.
            view_.onClickYes = () =>
            {
                evolve_ui.GetComponent<Scenes.Evolve.View>().Rscr.Clear();
                StartCoroutine(EvolveProc());
            };
        }

        /// <summary>
        /// 操作停止
        /// </summary>
        public void StopControl()
        {
            btnBack_.onClick = null;
            view_.onClickYes = null;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnEnd(string addSceneId)
        {
            // Mirrors OnStart: leaving for a detail overlay keeps the view and canvas as they are.
            if (addSceneId != "DevilSimple" && addSceneId != "ItemSimple")
            {
                view_.End();

                view_.gameObject.SetActive(false);
                if (evolve_ui != null)
                {
                    evolve_ui.GetComponent<Canvas>().enabled = false;
                }
            }
        }

        /// <summary>
        /// 長押し
        /// </summary>
        private void OnLongPressItem(SCDevil devil)
        {
            // Non-item entries go to DevilSimple and items go to ItemSimple with their Prize;
            // OnAddScene records the id that OnStart and OnEnd check.
            if (!devil.isItem)
            {
                scene_.OnAddScene("DevilSimple", new DevilSimple.Argument(devil, false, false, 0, false, false, false, true, true));
            }
            else
            {
                scene_.OnAddScene("ItemSimple", new ItemSimple.Argument(devil.Prize));
            }
        }

        /// <summary>
        /// 進化処理コルーチン
        /// </summary>
        private System.Collections.IEnumerator EvolveProc()
        {
            // Handlers are removed first, so back and yes cannot fire again while the warning
            // dialog is open.
            StopControl();

            Model m = scene_.argument.model;
            long[] devils = m.ingredient_devil;

            bool warn_rare = m.IsIncludeRare(devils);
            bool warn_lv = m.IsIncludeLv(devils);
            bool warn_awaken = m.IsIncludeAwaken(devils);
            bool warn_maga = m.IsIncludeMaga(devils);
            bool warn_sk_pt = m.IsIncludeSkillPoint(devils);
            bool warn_sk_ln = m.IsIncludeSkillLearn(devils);
            bool warn_party = m.IsIncludeParty(devils);
            bool warn_dispatch = m.IsIncludeDispatch(devils);
            // Evolving goes ahead without a dialog only when none of the eight checks flags an
            // ingredient.
            bool ok = ( !warn_rare &&
                        !warn_lv &&
                        !warn_awaken &&
                        !warn_maga &&
                        !warn_sk_pt &&
                        !warn_sk_ln &&
                        !warn_party &&
                        !warn_dispatch);
            if (!ok)
            {
                // 警告
                string warn_msg = global::TALVORA.Text.Manager.GetText("evolve_devil_warning_msg");
                // Each flagged check appends its text to the base message; flagging rarity and
                // party, for example, yields the base text followed by the rarity and party texts.
                if (warn_rare) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_rare", Model.DEVIL_RARITY_WARN);
                if (warn_lv) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_lv");
                if (warn_awaken) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_awaken");
                if (warn_maga) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_maga");
                if (warn_sk_pt) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_sk_pt");
                if (warn_sk_ln) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_sk_ln");
                if (warn_party) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_party");
                if (warn_dispatch) warn_msg += global::TALVORA.Text.Manager.GetText("devil_warning_dispatch");
                // close is set by the dialog callback, and the loop after the dialog yields each
                // frame until then.
                bool close = false;
                new global::Peltevex.Common.UI.Dialog.Control(
                    title:global::TALVORA.Text.Manager.GetText("evolve_devil_warning_title"),
                    msg:warn_msg,
                    back:null,
                    closed:(_idx) =>
                    {
                        // Index 1 is the Ok button, second in the buttons array; cancel or any
                        // other close leaves ok false.
                        if (_idx == 1)
                        {
                            // はい
                            ok = true;
                        }
                        close = true;
                    },
                    size:global::Peltevex.Common.UI.Dialog.Size.Auto,
                    buttons: new[] { Common.UI.Dialog.Button.Cancel, Common.UI.Dialog.Button.Ok });
                while(!close) yield return null;
            }

            if (ok)
            {
                // 進化する
                Evolve.DoEvolve.Argument arg = 
                    new Evolve.DoEvolve.Argument(scene_.argument.model);
                // Through Confirm.Scene.OnNextScene, DoEvolve is added on top and its id is
                // recorded in addSceneId.
                scene_.OnNextScene("Evolve.DoEvolve", arg);
            }
            else
            {
                // A cancelled dialog restores the back and yes handlers removed at the start.
                StartControl();
            }
        }

        private void OnTutorialTap(string tag)
        {
            int idx = 0;
            // Uses drama index 0, matching the index passed to OnDramaStart.
            view_.InvokeDramaTap(idx, tag);
        }

        private void OnTutorialEnd(int idx)
        {
            view_.OnDramaEnd(idx, View.DramaType.Tutorial);
        }
    }
}
