/*
 * Runs the gacha scene's lifecycle around a Control object. On init it requests the asset bundles
 * for each devil model that Context can resolve, downloads the common devil sound-effect files and
 * registers one progress item. The AbInitLoader callback completes that item, and the Loading
 * coroutine waits on it, showing an indicator only after the first second. If the loader reports
 * failure, abError makes the start, control and end hooks return early. Destroy unloads the same
 * model bundles, and leaving the scene copies model state into Result for the previous scene.
 */
namespace Peltevex.Scenes.GachaScene
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Peltevex.Common;
    using Peltevex.Common.Scene;
    using Peltevex.Common.UI;
    using Peltevex.Sys.Scene;
    using Peltevex.Sys.Sound;
    using BGM = Peltevex.Sys.Sound.BGM;
    using SE = Peltevex.Sys.Sound.SE;

    public class Scene : Base
    {
        private Control control_;
        private Model model_;
        private Result result_;

        /// <summary>
        /// Set only by the AbInitLoader callback; while true, Control is never started, stopped or
        /// ended by this scene.
        /// </summary>
        private bool abError = false;

        /// <summary>
        /// LoadAB adds this progress item and the loader callback marks it done, so
        /// isDoneProgressAll stays false until the loader reports.
        /// </summary>
        private readonly uint ProgressID_Ab = calcHash("ab");

        public override void OnInitScene()
        {
            this.control_.OnInit();

            // LoadAB reads model_.devils, so the argument must already be in the model at this
            // point.
            this.LoadAB();

            this.startCoroutine("Loading", this.Loading());
        }

        public override void OnStartScene()
        {
            if (this.abError)
            {
                return;
            }

            // Registered only on a successful load, but OnOverrideDestroyScene removes it in every
            // case.
            SE.Player.AddCueSheet("se_devil_cmn", true);

            this.control_.OnStart();

            BGM.Player.Stop();
        }

        public override void OnStartControl()
        {
            if (this.abError)
            {
                return;
            }

            // Back navigation is disabled both when control starts and when it stops.
            enableBack = false;

            this.control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (this.abError)
            {
                return;
            }

            enableBack = false;

            this.control_.StopControl();
        }

        public override void OnEndScene()
        {
            if (this.abError)
            {
                return;
            }

            this.control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("gacha_scene");

            // Builds the same bundle names as LoadAB and skips the same unknown devils, so each
            // unload matches a load.
            foreach (var item in this.model_.devils)
            {
                var dvl = Common.Context.FindDevil(item.id);
                if (dvl != null)
                {
                    string abName = "dvl_mdl_" + dvl.img + ".prefab";
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(abName));
                }
            }

            SE.Player.RemoveCueSheet("se_devil_cmn");
        }

        public override void OnBackScene()
        {
            // OnBackScene refreshes these four fields from the model before going back;
            // OnNextScene with no id sends result_ as it stands.
            result_.offer = this.model_.offer;
            result_.gacha_category = this.model_.gacha_category;
            result_.scrollPos = model_.scrollPos;
            result_.use_present_msg = model_.use_present_msg;
            Manager.Back(this.result_);
        }

        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty(sceneId))
            {
                Manager.Back(this.result_);
            }
            else
            {
                Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// Copies each argument field into the model; LoadAB and OnBackScene read the model, not
        /// the argument.
        /// </summary>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            this.model_.devils = arg.devils;
            this.model_.gacha_category = arg.gacha_category;
            model_.scrollPos = arg.scrollPos;
            this.model_.inGameTutorial = arg.inGameTutorial;
            this.model_.offer = arg.offer;
            this.model_.gacha_data = arg.gacha_data;
            this.model_.gacha_data_next = arg.gacha_data_next;
            this.model_.use_present_msg = arg.use_present_msg;
        }

        /// <summary>
        /// These overloads differ only in result type: a DevilSimple result ends the control, and a
        /// GachaResult result calls EndResult.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
        {
            this.control_.End();
        }

        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.GachaScene.GachaResult.Result res)
        {
            this.control_.EndResult();
        }

        private void LoadAB()
        {
            this.addProgress(this.ProgressID_Ab);

            // ダウンロード
            var dlabs = new List<TALVORA.Ab.Data>();
            foreach (var item in this.model_.devils)
            {
                var dvl = Common.Context.FindDevil(item.id);
                if (dvl != null)
                {
                    string abName = "dvl_mdl_" + dvl.img + ".prefab";
                    dlabs.Add(TALVORA.Ab.Manager.GetData(abName));
                }
            }
            // Called with no callback, so the model bundles do not gate the progress item; only
            // the AbInitLoader callback completes it.
            TALVORA.Ab.Manager.Load(dlabs, null, false);

            // The list is reused for the two sound-effect files, which are only downloaded here;
            // OnStartScene registers their cue sheet.
            dlabs.Clear();
            dlabs.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.acb"));
            dlabs.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.awb"));
            TALVORA.Ab.Manager.Download(dlabs);

            // The progress item is marked done whether or not loading succeeded, so Loading always
            // ends; a failure is recorded in abError.
            AbInitLoader.Setup((_success) =>
            {
                this.abError = !_success;
                this.setDoneProgress(this.ProgressID_Ab);
            });
        }

        private IEnumerator Loading()
        {
            // If progress finishes 0.4 s after start, the first loop exits with no indicator. If
            // it is still pending at 1 s, the indicator starts and then stops once progress
            // completes.
            float currentTime = UnityEngine.Time.realtimeSinceStartup;
            float waitTime = currentTime + 1f; // インジケータは最低1秒は出さない
            while (UnityEngine.Time.realtimeSinceStartup < waitTime)
            {
                if (this.isDoneProgressAll())
                {
                    yield break;
                }

                yield return null;
            }

            bool isIndicator = false;
            if (!isDoneProgressAll())
            {
                // isIndicator records whether Start ran, so Stop is called only after a matching
                // Start.
                Indicator.Start(false);
                isIndicator = true;
            }

            while (!this.isDoneProgressAll())
            {
                yield return null;
            }

            if (isIndicator)
            {
                Indicator.Stop();
            }
        }
    }
}
