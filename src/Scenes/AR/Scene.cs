/*
 * Runs the AR scene's startup, its per-frame control hand-off and its teardown for the scene
 * manager. OnInitScene opens two progress entries: one closed by the monster-list reply or by a
 * camera denial, and one closed by the bundle loader. The lifecycle hooks then check
 * connect_.error and abError before passing work to control_. Selections and sort settings that
 * come back from other scenes update model_. The bundle and cue-sheet names loaded at startup are
 * released again in OnOverrideDestroyScene.
 */
using Peltevex.Common;
using Peltevex.Common.AR;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game;
using Peltevex.Http.AR;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.Pictures;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sound;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;
using TALVORA.Ab;
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.Text;
using Peltevex.Scenes;

namespace Peltevex {
    namespace Scenes {
        namespace AR {
            /// <summary>
            /// AR scene. Startup waits on two progress entries: the monster list and the asset
            /// bundles. Later steps do nothing once a list or bundle error is flagged.
            /// </summary>
            public class Scene : Peltevex.Common.Scene.Base
            {
                /// <summary>
                /// Each id is a hash of a fixed key, so addProgress and setDoneProgress must be
                /// given the same field or the entry is never closed.
                /// </summary>
                readonly uint ProgressID_PicConnect = calcHash("pic_connect");
                readonly uint ProgressID_Ab = calcHash("ab");

                #region properties
                #endregion

                #region variables
                static System.Action dsj;

                /// <summary>
                /// Set only when camera permission is missing and a request has to be made.
                /// </summary>
                public bool isCheckingCameraPermission;

                Control control_;
                Model model_;
                Connect connect_ = new Connect();
                Pictures.Connect picconnect_ = new Pictures.Connect();

                /// <summary>
                /// Sent back to the previous scene by OnNextScene when no scene id is given;
                /// ReceiveArgument fills its uniq.
                /// </summary>
                Result result_;
                /// <summary>
                /// Set from the AbInitLoader callback; on its own it stops the start, control and
                /// end hooks.
                /// </summary>
                bool abError;
                /// <summary>
                /// Set only by CameraPermissionError and read only in OnStartControl.
                /// </summary>
                bool permissionError;
                #endregion

                #region functions
                /// <summary>
                /// control_ is initialised before any request starts, so callbacks that touch the
                /// model find it ready.
                /// </summary>
                public override void OnInitScene()
                {
                    control_.OnInit();

                    // Opened before the permission check. While a request is pending it stays open
                    // until ConnectAfterPermission or CameraPermissionError completes it.
                    addProgress(ProgressID_PicConnect);
                    if (Permission.HasCameraPermission())
                    {
                        Connect();
                    }
                    else
                    {
                        isCheckingCameraPermission = true;
                        // A request that cannot be made is treated as a denial.
                        if (!Permission.RequestCameraPermission())
                        {
                            CameraPermissionError();
                        }
                    }

                    // Bundle loading starts on every permission path, so the second progress entry
                    // is always opened and later closed.
                    LoadAB();
                }

                public override void OnInitSceneWait() { }
                public override void OnStartScene()
                {
                    // On an error, neither the cue sheet is added nor control_ started.
                    if (connect_.error || abError)
                    {
                        return;
                    }

                    // This cue sheet comes from the se_devil_cmn.acb and .awb files downloaded in
                    // LoadAB.
                    Sys.Sound.SE.Player.AddCueSheet("se_devil_cmn", false);
                    control_.OnStart();
                }

                public override void OnStartSceneWait() { }
                public override void OnStartControl()
                {
                    // A list or bundle error is checked before the permission flag, so an error
                    // takes precedence over the camera dialog.
                    if (abError || connect_.error)
                    {
                        return;
                    }

                    // A denied camera shows only a close dialog, which goes back with a null
                    // result.
                    if (permissionError)
                    {
                        var button = new Common.UI.Dialog.Button();
                        button.color = Common.UI.ButtonCommon.Color.Blue;
                        button.size = Common.UI.ButtonCommon.Size.Medium;
                        button.text = TALVORA.Text.Manager.GetText("common_close");
                        button.onClick = () =>
                        {
                            Peltevex.Sys.Scene.Manager.Back(null);
                        };
                        // The dialog has an empty title, the permission error text, size S on the
                        // overlay layer, and the single close button.
                        Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("ar_camera_permission_error"), null, Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.Overlay, button);
                        return;
                    }
                    // Back is allowed only while control runs, and OnStopControl turns it off
                    // again.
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

                public override void OnPrepareEndScene(bool isNextAddScene) { }
                public override void OnPrepareEndSceneWait() { }
                public override void OnEndScene()
                {
                    if (connect_.error || abError)
                    {
                        return;
                    }
                    control_.OnEnd();
                }

                /// <summary>
                /// Unloads the seven bundles loaded in LoadAB, so these two lists must stay in
                /// step.
                /// </summary>
                protected override void OnOverrideDestroyScene()
                {
                    // Unlike the other lifecycle hooks, this cleanup has no error guard, so it
                    // also runs after a failed startup.
                    Sys.Sound.SE.Player.RemoveCueSheet("se_devil_cmn");

                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("ar_light.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("ar_shadow.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_deco_recognized.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_deco_searching.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_ar_dfield_green_start.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_summon_recall_devil.prefab"));
                    TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData("eff_summon_devil.prefab"));

                    // Clears the UI group named "ar" before control_ does its own destroy
                    // handling.
                    TALVORA.uGUI.Manager.ClearGroup("ar");
                    control_.OnOverrideDestroy();
                }
                    
                public override void OnBackScene()
                {
                    // The back key is passed on only when control_ exists; otherwise it is
                    // ignored.
                    if (control_ != null)
                    {
                        control_.OnBackKey();
                    }
                }
                    
                /// <summary>
                /// A null or empty id both mean back. OnNextScene() calls Back(result_), while
                /// OnNextScene("x", attr) changes to scene "x" with attr.
                /// </summary>
                public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
                {
                    // With no scene id, the scene goes back and returns result_.
                    if (string.IsNullOrEmpty(sceneId))
                    {
                        Peltevex.Sys.Scene.Manager.Back(result_);
                    }
                    else
                    {
                        Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
                    }
                }

                public void OnAddScene(string sceneId, object arg)
                {
                    // The added scene is stacked on top of this one and receives arg.
                    Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
                }
                    
                /// <summary>
                /// Follow-up for a granted permission. It starts the same list request that
                /// OnInitScene makes when permission is already held.
                /// </summary>
                public void ConnectAfterPermission()
                {
                    Connect();
                }
                /// <summary>
                /// On this path no list request is made. The progress entry is closed here so
                /// startup can finish and OnStartControl can show the dialog.
                /// </summary>
                public void CameraPermissionError()
                {
                    permissionError = true;
                    setDoneProgress(ProgressID_PicConnect, true);
                }
                    
                    /// <summary>
                    /// A null response goes back to the title. Progress is marked done either way,
                    /// so the scene never waits forever.
                    /// </summary>
                    void Connect()
                    {
                        // The reply callback fills model_ in order: name, ids, list build, then
                        // the igt selection.
                        connect_.RequestDevilList(
                            _res =>
                            {
                                if (_res != null)
                                {
                                // 通信成功
                                model_.Initialize("AR");
                                    model_.Initialize(_res.ids);
                                    model_.InitializeList();
                                    // When igt is present, the current selection is cleared before
                                    // SetIgt.
                                    if (_res.igt != null)
                                    {
                                        model_.selecting_devils.Clear();
                                    }
                                    model_.SetIgt(_res.igt);
                                }
                                else
                                {
                                    // With no reply the scene returns to the title, and the
                                    // progress entry is still closed below.
                                    Static.ReturnTitle();
                                }
                                setDoneProgress(ProgressID_PicConnect, true);
                            }
                            , 1);
                    }

                    /// <summary>
                    /// Bundles are loaded and sound files downloaded. AbInitLoader reports success,
                    /// and progress completes even on failure with abError set.
                    /// </summary>
                    void LoadAB()
                    {
                    addProgress(ProgressID_Ab);
                    // One list is used for two batches: the seven prefabs for Load, then the two
                    // sound files for Download.
                    List<TALVORA.Ab.Data> loadDatas = new List<TALVORA.Ab.Data>();

                    loadDatas.Add(TALVORA.Ab.Manager.GetData("ar_light.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("ar_shadow.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("eff_ar_deco_recognized.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("eff_ar_deco_searching.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("eff_ar_dfield_green_start.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("eff_summon_recall_devil.prefab"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("eff_summon_devil.prefab"));

                    TALVORA.Ab.Manager.Load(loadDatas, null, false);

                    // The list is emptied and refilled, so the Download batch holds only the .acb
                    // and .awb entries.
                    loadDatas.Clear();
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.acb"));
                    loadDatas.Add(TALVORA.Ab.Manager.GetData("se_devil_cmn.awb"));
                    TALVORA.Ab.Manager.Download(loadDatas);

                    AbInitLoader.Setup(
                            _success =>
                            {
                                // A failed setup flips abError before the progress closes, so the
                                // start hooks already see it when they run.
                                abError = !_success;
                                setDoneProgress(ProgressID_Ab, true);
                            });
                    }




                    #region back receive
                    /// <summary>
                    /// Adds the returned monster to the selection and records its uniq for the
                    /// result.
                    /// </summary>
                    void ReceiveArgument(string prevSceneId, Argument arg)
                    {
                        // The devil is appended to the current selection, and its uniq becomes the
                        // value handed back through result_.
                        model_.selecting_devils.Add(arg.devil);
                        result_.uniq = arg.devil.uniq;
                    }

                    void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res)
                    {
                        // The sort/filter scene returns plain ints, which are cast back to this
                        // model's enums before re-sorting.
                        model_.SortIndex = (Model.Sort)res.sortIndex;
                        // The sort index, filter type, filter index and order are all set before
                        // SortAndFilter, so one pass uses every setting. For example, a sortIndex
                        // of 2 becomes Model.Sort value 2.
                        model_.FilterType = (Game.DevilList.Model.Filter)res.filterType;
                        model_.FilterIndex = res.filterIndex1;
                        model_.SetOrder(res.ascend);
                        model_.SortAndFilter();
                    }
                    #endregion
                    #endregion
                }
            }
        }
    }
