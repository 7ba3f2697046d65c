/*
 * Runs the enhance screen. OnStart builds the view and a gold display once, restarts the view on
 * later starts, and in tutorial mode chains tutorial drama steps. StartControl hooks close and OK.
 * OK runs EnhanceProc, which drops control and waits for the scene's enhance request. On success
 * it pushes the new money to player info and plays the view's enhance animation before giving
 * control back. If the magatama is at a true-upgrade level and the real-upgrade tutorial is still
 * listed, StartControl also fetches, plays and ends that tutorial.
 */
using System.Collections;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Game.Tutorial;
using Peltevex.Game.Drama;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.Scene;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.Enhance
{
    public class Control : MonoBehaviour
    {
        Scene scene_ = default;
        Model model_ = default;
        View view_ = default;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                view_ = View.Create(model_);
                ResourceView.CreateSingle(ResourceType.Gold, view_.trs_res, Layer.Overlay);
            }
            else
            {
                view_.Restart();
            }

            if (model_.isTutorial)
            {
                OnTutorialStart(model_.tutorialIdx);
            }
        }

        private void OnTutorialStart(int idx)
        {
            // The step index becomes a three-digit tag prefix, e.g. 2 gives "002".
            var tag_prefix = string.Format("{0:D3}", idx);
            view_.OnTutorialDramaStart(tag_prefix);

            ViewOnDrama.Create(model_.igt, tag_prefix, (is_skip) =>
            {
                OnTutorialEnd(idx);
            }, (tag) => {
                OnTutorialTap(idx, tag);
            });
        }

        private void OnTutorialTap(int idx, string tag)
        {
            view_.InvokeDramaTap(idx, tag);
        }

        private void OnTutorialEnd(int idx)
        {
            view_.OnTutorialDramaEnd(idx);
            // Chaining happens only after the step equal to the model's index. For example, with
            // tutorialIdx 3, "003" plays, then "004", and the end of step 4 does not match, so it
            // stops.
            if (idx == model_.tutorialIdx)
            {
                OnTutorialStart(idx + 1);
            }
        }

        public void StartControl()
        {
            view_.onClosed = OnClose;
            view_.onOk = OnEnhanceMaga;
            if (model_.arg.base_maga != null && Context.IsMagatamaTrueUpgrade(model_.arg.base_maga.BD.rarity, model_.arg.base_maga.lv) && Context.IsInGameTutorialList(Model.TUTORIAL_REAL_UPGRADE))
            {
                StartCoroutine(TutorialProc(Model.TUTORIAL_REAL_UPGRADE));
            }
        }

        public void StopControl()
        {
            view_.onClosed = null;
            view_.onOk = null;
        }

        private void OnClose()
        {
            scene_.OnNextScene(null, null);
        }

        private void OnEnhanceMaga()
        {
            StartCoroutine(EnhanceProc());
        }

        private IEnumerator EnhanceProc()
        {
            // Handlers are unhooked first, so a second OK or a close during the request cannot
            // start another enhance.
            StopControl();

            // Captured before the request because ConnectEnhance replaces model_.arg.base_maga on
            // success; the read below then yields the new magatama.
            var prev = model_.arg.base_maga;
            int res_code = 0;
            yield return scene_.ConnectEnhance(model_.arg.base_maga, model_.devil.uniq, model_.use_item_num, (res_code_) =>
            {
                res_code = res_code_;
            });
            // Any non-zero code is treated as failure here; control comes back and nothing
            // changes.
            if (res_code != 0)
            {
                StartControl();
                yield break;
            }

            var after = model_.arg.base_maga;
            // ConnectEnhance has already stored the server's money total in own_money, so this
            // pushes the updated value to player info.
            Peltevex.Game.PlayerInfo.Model.SetMacca(model_.arg.own_money.num);

            yield return view_.EnhanceProc(prev, after, model_.arg.own_money.num);

            StartControl();
        }

        public void OnEnd()
        {
        }

        public void OnBack()
        {
            // Back leaves the scene immediately, passing the scene's Result.
            scene_.OnNextScene(null, null);
        }

        private IEnumerator TutorialProc(int tutorial_id)
        {
            Peltevex.Http.Tutorial.SCInGameTutorial tut_data = null;
            {
                bool done = false;
                // The callback may arrive later, so the loop below polls once per frame until it
                // sets done.
                TutorialDramaConnect.InGameTutorialCheck(tutorial_id, (res, res_code) => {
                    if (res_code == 0)
                    {
                        tut_data = res.igt;
                    }
                    done = true;
                });
                while (!done)
                {
                    yield return null;
                }
            }
            // A failed check or missing tutorial data skips the tutorial and leaves the tutorial
            // list unchanged.
            if (tut_data == null)
            {
                yield break;
            }

            bool is_igt_skip = false;
            {
                bool tut_done = false;
                // This tutorial always plays from tag "001", independent of the model's tutorial
                // index.
                ViewOnDrama.Create(tut_data, "001", (is_skip) =>
                {
                    tut_done = true;
                    is_igt_skip = is_skip;
                });
                while (!tut_done)
                {
                    yield return null;
                }
            }
            {
                bool done = false;
                TutorialDramaConnect.InGameTutorialEnd(tut_data.id, is_igt_skip, () => {
                    done = true;
                });
                while (!done)
                {
                    yield return null;
                }
            }

            // Clearing runs only after the server has acknowledged the end. Removing the id makes
            // the StartControl check fail on later calls, so the tutorial does not repeat.
            model_.TutorialClear();
            Context.RemoveInGameTutorialList(tut_data.id);
        }
    }
}
