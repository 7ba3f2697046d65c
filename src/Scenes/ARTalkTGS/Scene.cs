/*
 * Drives the AR talk scene's start-up and teardown through the scene base class's lifecycle hooks.
 * OnInitScene registers two progress entries, then starts the server request and the asset load,
 * and each async callback marks its own entry done. OnStartScene and OnStartControl stop early
 * when either step failed. If camera permission was refused, OnStartControl shows a closing dialog
 * instead of handing control over. OnOverrideDestroyScene releases the assets, sounds and UI group
 * that this scene and its views set up.
 */
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.ARTalkTGS
{
    public class Scene : Common.Scene.Base
    {
        public bool isCheckingCameraPermission;

        /// <summary>
        /// Progress keys for the server request and the asset load; both are registered in
        /// OnInitScene and marked done only inside the matching callback.
        /// </summary>
        private readonly uint ProgressID_Connect = calcHash("connect");
        private readonly uint ProgressID_Ab = calcHash("ab");

        private Control control_;
        private Model model_;
        private Result result_;

        /// <summary>
        /// Set from the AbInitLoader.Setup callback in LoadAB; together with the Connect helper's
        /// own error flag it stops OnStartScene and OnStartControl.
        /// </summary>
        private bool abError = false;
        /// <summary>
        /// Set only by CameraPermissionError; OnStartControl then shows the dialog rather than
        /// starting control.
        /// </summary>
        private bool permissionError = false;

        private static Action dun = default;

        private Connect connect_ = new Connect();

        public Scene()
        {
        }

        public override void OnInitScene()
        {
            control_.OnInit();
            // Registered before Connect and LoadAB start their async work, which marks each entry
            // done from its callback.
            addProgress(ProgressID_Connect);
            addProgress(ProgressID_Ab);
            Connect();
            LoadAB();
        }

        public override void OnInitSceneWait()
        {
        }

        public override void OnStartScene()
        {
            // Either failure leaves the control unstarted; nothing here retries.
            if (abError || connect_.error)
            {
                return;
            }

            control_.OnStart();
        }

        public override void OnStartSceneWait()
        {
        }

        public override void OnStartControl()
        {
            if (abError || connect_.error)
            {
                return;
            }

            // On a refused permission the connect progress was already marked done by
            // CameraPermissionError; the dialog's only button backs out of the scene with a null
            // result, and back-key handling is not switched on in this path.
            if (permissionError)
            {
                Peltevex.Common.UI.Dialog.Button button = new Peltevex.Common.UI.Dialog.Button();
                button.color = Peltevex.Common.UI.ButtonCommon.Color.Blue;
                button.size = Peltevex.Common.UI.ButtonCommon.Size.Medium;
                button.text = TALVORA.Text.Manager.GetText("common_close");
                button.onClick = () =>
                {
                    Sys.Scene.Manager.Back(null);
                };
                Peltevex.Common.UI.Dialog.View.Create(System.String.Empty, TALVORA.Text.Manager.GetText("ar_camera_permission_error"), null, Peltevex.Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.Overlay, button);
                return;
            }

            // Back-key handling is on only while control runs; OnStopControl turns it off again.
            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            enableBack = false;
            control_.StopControl();
        }

        public override void OnPrepareEndScene(bool isNextAddScene)
        {
        }

        public override void OnPrepareEndSceneWait()
        {
        }

        public override void OnEndScene()
        {
            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            // Releases what LoadAB fetched: the cue sheet matches the downloaded se_devil_cmn
            // pair, seven prefabs go back through their data entries and the eight seed and summon
            // effects by name. The artalk group is the one StampCardView creates its UI in.
            Sys.Sound.SE.Player.RemoveCueSheet("se_devil_cmn");

            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("ar_light.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("ar_shadow.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_deco_recognized.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_deco_searching.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_dfield_green_start.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_summon_recall_devil.prefab"), false);
            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_summon_devil.prefab"), false);
            TALVORA.Ab.Manager.Unload("eff_ar_ui_devil_seed_00.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_ui_devil_seed_01.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_ui_devil_seed_02.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_ui_devil_seed_03.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_summon_devil_00.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_summon_devil_01.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_summon_devil_02.prefab", false);
            TALVORA.Ab.Manager.Unload("eff_ar_summon_devil_03.prefab", false);
            TALVORA.uGUI.Manager.ClearGroup("artalk");
        }

        public override void OnBackScene()
        {
            // Guards against a back key arriving before control_ is set.
            if (control_ != null)
            {
                control_.OnBackKey();
            }
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id returns to the previous scene and hands it result_; any other id
            // replaces this scene with that one.
            if (System.String.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back(result_);
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// Re-runs the same server request as OnInitScene; its callback marks the connect progress
        /// done again.
        /// </summary>
        public void ConnectAfterPermission()
        {
            Connect();
        }

        public void CameraPermissionError()
        {
            permissionError = true;
            // Marks the connect progress done without making any request; OnStartControl later
            // reads permissionError.
            setDoneProgress(ProgressID_Connect, true);
        }

        private void Connect()
        {
            // A null response sends the game back to the title; data reaches the model only on
            // success, and the progress is marked done in both cases.
            connect_.RequestARTalk((_res) =>
            {
                if (_res != null)
                {
                    model_.data_ = _res.data;
                }
                else
                {
                    Peltevex.Common.Static.ReturnTitle();
                }
               
                setDoneProgress(ProgressID_Connect, true);
            });

}

        private void LoadAB()
        {
            // The list is reused: first it holds the fifteen prefabs for Load, then it is cleared
            // and refilled with the sound pair for Download. Neither call gets a callback, so the
            // asset progress entry is marked done only when AbInitLoader.Setup reports back, and
            // abError reflects that result alone.
            List<TALVORA.Ab.Data> list = new List<TALVORA.Ab.Data>();
            list.Add(TALVORA.Ab.Manager.GetData("ar_light.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("ar_shadow.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_deco_recognized.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_deco_searching.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_dfield_green_start.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_summon_recall_devil.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_summon_devil.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_ui_devil_seed_00.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_ui_devil_seed_01.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_ui_devil_seed_02.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_ui_devil_seed_03.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_summon_devil_00.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_summon_devil_01.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_summon_devil_02.prefab"));
            list.Add(TALVORA.Ab.Manager.GetData("eff_ar_summon_devil_03.prefab"));
            TALVORA.Ab.Manager.Load(list, null, false);
            list.Clear();
            list.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.acb"));
            list.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.awb"));
            TALVORA.Ab.Manager.Download(list, null);

            Common.AbInitLoader.Setup((_success) =>
            {
                abError = !_success;
                setDoneProgress(ProgressID_Ab, true);
            });
        }

    }
}
