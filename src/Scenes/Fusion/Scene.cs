/*
 * Top-level fusion scene. OnInitScene starts two coroutines. SetupProc fetches fusion data and may
 * run a tutorial. It then waits for the previous scene to be destroyed, loads asset bundles and
 * the "fusion" stage, and prepares the fusion manager. Loading waits on the same progress key and
 * shows an indicator if work is still pending after one second. The lifecycle hooks return early
 * once the request object or the bundle load reports an error. nextSceneId passes the id of an
 * added sub-scene to Control.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Peltevex.Common;
using Peltevex.Http.Fusion;

namespace Peltevex.Scenes.Fusion
{
    /// <summary>
    /// Carries no data; it is only what this scene hands back when returning.
    /// </summary>
    public class Result
    {
        public Result()
        {
        }
    }

    public class Scene : Peltevex.Common.Scene.Base
    {
        private Control control_;
        private Model model_;
        private Result result_;

        /// <summary>
        /// Initialised at field setup so the error checks in the hooks have an object before
        /// SetupProc replaces it.
        /// </summary>
        private Connect connect_ = new global::Peltevex.Scenes.Fusion.Connect();
        private bool abError = false;

        /// <summary>
        /// Both flags stay false until the fusion request succeeds in SetupProc.
        /// </summary>
        public bool double_locked = false;
        public bool multi_locked = false;

        /// <summary>
        /// The progress key shared by SetupProc and Loading.
        /// </summary>
        readonly uint ProgressID_Setup = TALVORA.Scene.Base.calcHash("fusion_setup");
        /// <summary>
        /// Set by OnDestroyedPrevScene; SetupProc waits on it before loading bundles.
        /// </summary>
        public bool prev_destroyed = false;

        string nextSceneId = string.Empty;

        public override void OnInitScene()
        {
            control_.OnInit();

            startCoroutine("fusion_setup", SetupProc());
            startCoroutine("Loading", Loading());
        }

        public override void OnDestroyedPrevScene()
        {
            prev_destroyed = true;
        }

        public override void OnStartScene()
        {
            if (connect_.error || abError)
            {
                return;
            }

            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion");

            Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);

            control_.OnStart(nextSceneId);
            // Cleared after use so a later start with no added scene passes an empty id.
            nextSceneId = string.Empty;
        }

        public override void OnStartControl()
        {
            if (connect_.error || abError)
            {
                return;
            }

            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (connect_.error || abError)
            {
                return;
            }
            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            if (connect_.error || abError)
            {
                return;
            }

            control_.OnEnd(nextSceneId);

            // 終了時フライテキストを全体削除
            global::Peltevex.Common.UI.FlyText.View.Clear();
        }

        protected override void OnOverrideDestroyScene()
        {
            // During a Reload the empty-scene load, bundle unload, cue sheet removal and camera
            // change are all skipped; the flag is reset below, so this affects only that one
            // destroy.
            if (!reload_proc)
            {
                SceneManager.LoadScene("empty");
                TALVORA.Ab.Manager.Unload("fusion.unity");
                Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);

                TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera(true);
            }

            TALVORA.uGUI.Manager.ClearGroup("fusion");
            Game.Chat.Control.Close();

            reload_proc = false;
        }

        public override void OnBackScene()
        {
            control_.OnBackKey();
        }

        public void OnAddScene(string sceneId, object arg = null)
        {
            nextSceneId = sceneId;
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// Static, so the value set by Reload is still seen when the scene is destroyed and
        /// rebuilt.
        /// </summary>
        private static bool reload_proc = false;
        public void Reload()
        {
            reload_proc = true;
            // Changes to "Fusion" itself without a return fade, rebuilding this scene.
            Peltevex.Sys.Scene.Manager.Change("Fusion", Peltevex.Sys.Scene.Attribute.NoReturnFade);
        }

        public void BackSceneOnTop()
        {
            Peltevex.Sys.Scene.Manager.Back(result_);
            // Goes back first, then ends Control with no added scene.
            control_.OnEnd(string.Empty);
        }

        private void ReceiveArgument(string prevSceneId, global::Peltevex.Scenes.Fusion.Argument arg)
        {
            // Copied into the model for Control to read.
            model_.offer = arg.offer;

            model_.focus_two = arg.focus_two;
            model_.focus_multi = arg.focus_multi;
        }

        private IEnumerator SetupProc()
        {
            // Registers the progress key first so Loading and the base class can track setup.
            addProgress(ProgressID_Setup);

            // Reset so only a destroy notice after this point lets loading continue.
            prev_destroyed = false;

            {
                bool conn_done = false;
                bool conn_error = false;
                FusionResponse res = null;

                connect_ = new Connect();
                // A res_code of 0 keeps the response; any other code is an error. conn_done is set
                // in both cases, so the wait loop always ends once the callback runs.
                connect_.RequestFusion((_res, res_code) =>
                {
                    if (res_code == 0)
                    {
                        res = _res;
                    }
                    else
                    {
                        conn_error = true;
                    }

                    conn_done = true;
                }
                );

                while (!conn_done)
                {
                    yield return null;
                }

                if (conn_error)
                {
                    // On a request error the progress is dropped and the game returns to the
                    // title.
                    removeProgress(ProgressID_Setup);
                    Peltevex.Common.Static.ReturnTitle();
                    yield break;
                }
                double_locked = (Common.Context.IsLock(23));
                multi_locked = (Common.Context.IsLock(24));
                Game.Fusion.Manager f = new global::Peltevex.Game.Fusion.Manager();
                f.Initialize(res);
                model_.FusionManager = f;
            }

            {
                Game.Fusion.Manager f = model_.FusionManager;
                // While the tutorial with id 300 runs, setup progress is marked done; it is marked
                // not done again afterwards, before loading continues.
                if (f.isTutorial() && f.TutorialData.id == 300)
                {
                    setDoneProgress(ProgressID_Setup, true);

                    {
                        bool tut_done = false;
                        control_.TutorialStart(() =>
                        {
                            tut_done = true;
                        });

                        while (!tut_done)
                        {
                            yield return null;
                        }
                    }

                    setDoneProgress(ProgressID_Setup, false);
                }
            }

            // Bundles and the stage load only after the previous scene is gone.
            while (!prev_destroyed)
            {
                yield return null;
            }

            {
                bool loaded = false;
                // The callback records a failure in abError and turns the clear camera back on.
                Peltevex.Common.AbInitLoader.Setup((_success) =>
                {
                    loaded = true;
                    abError = !_success;

                    if (abError)
                    {
                        TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera(true);
                    }
                });

                TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("fusion.unity"));
                TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData(), null);

                while (!loaded)
                {
                    yield return null;
                }
            }

            // After a bundle failure, setup stops here; the lifecycle hooks then return early
            // because abError is set.
            if (abError)
            {
                removeProgress(ProgressID_Setup);
                yield break;
            }

            {
                AsyncOperation asyncStage = null;
                asyncStage = SceneManager.LoadSceneAsync("fusion");
                while (!asyncStage.isDone)
                {
                    yield return null;
                }
            }

            // The clear camera is turned off once the stage has loaded; OnOverrideDestroyScene and
            // a bundle failure turn it back on.
            TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera(false);


            {
                Game.Fusion.Manager f = model_.FusionManager;
                if (f.isTutorial() && f.isTutorial())
                {
                    // The tutorial view is built only after the stage scene exists.
                    control_.TutorialViewCreate(f.TutorialData.id);
                }
            }

            model_.FusionManager.Setup();

            // Polls once per frame until the manager has built its pairs after Setup.
            while (model_.FusionManager.AllPair() == null)
            {
                yield return null;
            }

            // Marks setup done, then drops the key, once all setup steps have finished.
            setDoneProgress(ProgressID_Setup, true);

            removeProgress(ProgressID_Setup);
        }

        private IEnumerator Loading()
        {
            while (!checkDoneProgress(ProgressID_Setup))
            {
                yield return null;
            }

            if (connect_.error || abError)
            {
                yield break;
            }

            // A one-second grace period on the real-time clock: starting at 10.0 it waits until
            // 11.0, so a quick setup never shows the indicator.
            float currentTime = Time.realtimeSinceStartup;
            float waitTime = currentTime + 1f;
            while (Time.realtimeSinceStartup < waitTime)
            {
                yield return null;
            }

            if (isDoneProgressAll())
            {
                yield break;
            }

            bool isIndicator = false;
            if (!isDoneProgressAll())
            {
                Peltevex.Common.UI.Indicator.Start(false);
                isIndicator = true;
            }

            while (!isDoneProgressAll())
            {
                yield return null;
            }

            // Stops the indicator only if this coroutine started it.
            if (isIndicator)
            {
                Peltevex.Common.UI.Indicator.Stop();
            }
        }
    }
}
