/*
 * Enhance scene that forwards lifecycle hooks to Control, toggles the back key with control, and
 * owns the server connection and the Result. ConnectEnhance sends the enhance request and waits
 * frame by frame for the reply. It reports the code to its caller and, on success, writes the new
 * magatama, devil and money into both the Result and the Model. Leaving without a scene id goes
 * back passing the Result, so the previous scene learns whether anything was enhanced.
 */
using TALVORA.uGUI;
using System.Collections;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Enhance
{
    public class Scene : Peltevex.Common.Scene.Base
    {
        Control control_ = default;
        Model model_ = default;
        Result result_ = default;
        Connect connect_ = new Connect();

        public override void OnInitScene()
        {
            control_.OnInit();
        }

        public override void OnStartScene()
        {
            control_.OnStart();
        }

        public override void OnStartControl()
        {
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            Manager.ClearGroup("magatama_enhance");
        }

        public override void OnBackScene()
        {
            control_.OnBack();
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Peltevex.Sys.Scene.Manager.Back(result_, null);
            }
            else
            {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
            }
        }

        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.arg = arg;
            // The devil is copied out so ConnectEnhance can replace model_.devil without altering
            // arg.devil.
            model_.devil = arg.devil;
        }

        public IEnumerator ConnectEnhance(SCMagatama maga, long devil_uniq, int item_num, System.Action<int> callback)
        {
            bool req_done = false;
            int res_code = 0;

            connect_.RequestMagatamaEnhance(maga, devil_uniq, (res, res_code_) =>
            {
                res_code = res_code_;
                if (res_code == 0)
                {
                    result_.enhanced = true;
                    result_.makka = res.makka;
                    // When the reply carries no magatama, the one that was sent is reported as the
                    // result.
                    if (res.result_mgtm != null)
                    {
                        result_.result_maga = res.result_mgtm;
                    }
                    else
                    {
                        result_.result_maga = maga;
                    }

                    // When the reply carries no devil, the model's current devil is kept and
                    // reported.
                    if (res.result_devil != null)
                    {
                        result_.result_devil = res.result_devil;
                        model_.devil = res.result_devil;
                    }
                    else
                    {
                        result_.result_devil = model_.devil;
                    }
                }

                req_done = true;
            });

            while (!req_done)
            {
                yield return null;
            }

            // The caller is told the code before the model is updated below, so reading the model
            // inside the callback sees the old values.
            if (callback != null)
            {
                callback(res_code);
            }
            if (res_code != 0)
            {
                yield break;
            }

            // The order matters: the previous magatama is saved before base_maga is overwritten
            // with the result.
            model_.prev_maga = model_.arg.base_maga;
            model_.arg.base_maga = result_.result_maga;
            // Money is replaced with the server's total rather than reduced locally.
            model_.arg.own_money.num = result_.makka;
        }
    }
}
