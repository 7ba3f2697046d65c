/*
 * Runs the dungeon scene's lifecycle. Once the previous scene is gone, it gets the floor context
 * from the server (entry or resume) or reuses one passed in. It then downloads that floor's asset
 * bundles and loads the floor's Unity scene, tracking all of this under one progress ID. The
 * lifecycle hooks forward to control_, but each returns early once a connection or bundle error
 * has been recorded. During play, FloorUpdate sends model_'s queued steps one request at a time
 * and writes the returned units, news, trap data and step count back into model_ and control_.
 * GetLoadFilePaths derives the bundle list from model_, and the same list is used both to load and
 * to unload.
 */
using Peltevex.Http.Dungeon;
using TALVORA.Scene;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using TALVORA.Ab;

namespace Peltevex.Scenes.Dungeon
{

    public class Scene : Common.Scene.Base
    {
        private Connect connect_ = new Connect();
        /// <summary>
        /// Added in OnDestroyedPrevScene and marked done or removed by SetupProc or its bundle
        /// callback.
        /// </summary>
        private readonly uint ProgressID_Setup = calcHash("dungeon_setup");
        public bool sceneChanged = false;

        private Control control_;
        private Model model_;

        private bool loadedAB = false;
        /// <summary>
        /// Stays null until SetupProc starts loading the stage; OnDestroyedPrevScene uses this to
        /// start setup only while no stage load has begun.
        /// </summary>
        private AsyncOperation asyncStage = null;
        /// <summary>
        /// Stays null until OnAddScene runs; after that it holds the last added scene id and is
        /// passed to each control_ hook.
        /// </summary>
        string nextScene = null;

        bool is_resume_dungeon = false;
        private bool abError;
        /// <summary>
        /// Stays -1 until ReceiveArgument copies floor_change_type; it is sent with the floor entry
        /// request.
        /// </summary>
        int floorEntryType = -1;

        bool isBoost = false;

        public override void OnInitScene()
        {
            enableBack = false;
            control_.OnInit();
        }

        public override void OnDestroyedPrevScene()
        {
            if (asyncStage == null)
            {
                addProgress(ProgressID_Setup);
                startCoroutine("setup", SetupProc());
            }
        }

        public override void OnStartScene()
        {
            // After a connection or bundle error the floor context or stage may never have loaded,
            // so this hook and the three that follow skip control_ entirely.
            if (connect_.error || abError)
            {
                return;
            }

            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_gd", false);
            Sys.Sound.Voice.Player.AddCueSheet(Game.Facility.Serif.CueSheetName);
            Game.Chat.Scene threat_scene_id;
            
            threat_scene_id = Game.Chat.Scene.GateDungeon;
            Game.Chat.Control.Create(threat_scene_id);
            control_.OnStart(nextScene);
        }

        public override void OnStartControl()
        {
            if (connect_.error || abError)
            {
                return;
            }

            enableBack = true;
            control_.StartControl(nextScene);
        }

        public override void OnStopControl()
        {
            if (connect_.error || abError)
            {
                return;
            }

            enableBack = false;
            control_.StopControl(nextScene);
        }

        public override void OnEndScene()
        {
            if (connect_.error || abError)
            {
                return;
            }

            control_.OnEnd(nextScene);
            Sys.Sound.Voice.Player.RemoveCueSheet(Game.Facility.Serif.CueSheetName);
            Common.UI.FlyText.View.Clear();
        }

        protected override void OnOverrideDestroyScene()
        {
            // LoadScene in its default single mode replaces the loaded stage scene with "empty"
            // before the stage's bundles are unloaded.
            SceneManager.LoadScene( "empty" );
            // The paths are recomputed from model_, so they match what SetupProc loaded only if
            // floorCtx and the current stage are unchanged. With a null floorCtx the list is empty
            // and nothing is unloaded.
            var paths = GetLoadFilePaths();
            foreach (var path in paths)
            {
                TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(path), false);
            }
            loadedAB = false;
            TALVORA.uGUI.Manager.ClearGroup( "dungeon" );
            Game.Chat.Control.Close();
        }

        public override void OnBackScene()
        {
            control_.OnBackKey();
        }

        public void OnNextScene(string sceneId, Sys.Scene.Attribute attr)
        {
            sceneChanged = true;
            Sys.Scene.Manager.Change(sceneId, attr, null);
        }

        public void OnAddScene(string sceneId, object arg)
        {
            // The id is recorded before the add, so the later control_ hooks receive it.
            nextScene = sceneId;
            Sys.Scene.Manager.Add(sceneId, arg, null);
        }

        /// <summary>
        /// Copies the scene argument into model_ and local fields. floorCtx is replaced only when
        /// the argument carries one; a non-null floorCtx makes SetupProc skip the server call.
        /// </summary>
        void ReceiveArgument(string prevSceneId, Argument arg)
        {
            // 引数やり取り
            model_.mainSummoner = arg.mainSummoner;
            model_.subSummoner = arg.subSummoner;
            model_.mainIdx = arg.mainIdx;
            model_.subIdx = arg.subIdx;

            // ダンジョンIDから候補フロアを作る
            model_.dungeonId = arg.dungeon;
            model_.currentFloor = arg.floor;
            floorEntryType = arg.floor_change_type;
            if (arg.floorCtx != null)
            {
                model_.floorCtx = arg.floorCtx;
            }

            is_resume_dungeon = arg.is_restart;

            // Any battle result other than Win, including none, leaves isBattleWin false.
            model_.isBattleWin = (arg.battleResult == Argument.BattleResult.Win);
            model_.fromBattle = arg.fromBattle;
            model_.dungeonBattleType = arg.dungeonBattleType;
            model_.socBattleInfo = arg.socialBattleInfo;
            model_.isMagatamaDrop = arg.isMagatamaDrop;
            model_.isDevilTalk = arg.isDevilTalk;
            model_.UpdateStepNum = arg.updateStepNum;

            isBoost = arg.isBoost;
        }

        private bool isFloorUpdate = false;
        /// <summary>
        /// Calls wait in turn on isFloorUpdate, so only one request runs at a time. errCallback
        /// receives the nonzero response code, or -1 when the action point maximum is 0. callback
        /// gets the raw response after the model has been updated. map_update false skips writing
        /// map units and bat_symb.
        /// </summary>
        public IEnumerator FloorUpdate( int pos, int dir, int pnt, Connect.DungeonEventType type, System.Action<int> errCallback, System.Action<Http.Dungeon.GateDungeonFloorUpdateResponse> callback = null, bool map_update = true, int key_num = -1, int trap_result = -1)
        {
            while( isFloorUpdate ) yield return null;
            isFloorUpdate = true;

            // The queue is copied and emptied before sending, so steps added while the request is
            // in flight go out with the next update.
            var steps = model_.steps.ToArray();
            model_.steps.Clear();

            SCSocialTrapInfo trap_info = null;
            var req_done = false;
            connect_.RequestUpdate( (res, res_code) =>
            {
                if (res_code == 0 )
                {
                    // The response can arrive after the scene or its control has been destroyed,
                    // in which case nothing is applied.
                    if( this == null || control_ == null || control_.gameObject == null )
                        return ;

                    // A zero action point maximum shows an error dialog; closing it reports -1, a
                    // code ConnectError ignores.
                    if( res.dpmx == 0 )
                    {
                        var desc = TALVORA.Text.Manager.GetText("common_action_point_error");
                        new Common.UI.DialogError.Control(desc, 0, null,
                            (_) =>
                            {
                                errCallback(-1);
                            });
                        control_.OnErrorDialog(0, null);
                        return;
                    }

                    if (res.hlnews != null)
                    {
                        foreach (var _n in res.hlnews)
                        {
                            model_.AddHLNews(_n);
                        }
                    }

                    if (res.gknews != null)
                    {
                        foreach (var _n in res.gknews)
                        {
                            model_.AddGKNews(_n);
                        }
                    }

                    if (map_update && res.update != null)
                    {
                        for (int i = 0; i < res.update.Length; ++i)
                        {
                            // Each update entry overwrites the unit at its pos index in floor.unit
                            // before control_ redraws the changed cells.
                            model_.floorCtx.floor.unit[res.update[i].pos] = res.update[i].unit;
                        }
                        // Record immediately because bat_symb might not be updated any time
                        model_.floorCtx.bat_symb = res.bat_symb;
                        control_.MapUpdate(res.update);
                    }

                    // trap effect
                    if (res.trap_eff != null)
                    {
                        // The trap effect is only stored here and played after the request
                        // finishes, because the callback itself cannot yield.
                        trap_info = res.trap_eff;
                    }
                    control_.SetTrapInfo(res.new_trap_info);
                    control_.SetTrapEffect(res.new_trap_eff);
                    model_.UpdateStepNum = res.update_step_num;

                    if (callback != null)
                    {
                        callback(res);
                    }
                }
                else
                {
                    errCallback(res_code);
                }
                req_done = true;
            }, model_.currentFloor, pos, dir, pnt, type, steps, model_.mainSummoner, key_num, trap_result);
            while( !req_done ) yield return null;

            if (trap_info != null)
            {
                // The effect flag is false only when this update was itself a Trap event. For
                // example, type Trap calls TrapEffect(info, false).
                bool effect = type != Connect.DungeonEventType.Trap;
                yield return control_.TrapEffect(trap_info, effect);
            }

            // Releasing the flag lets the next waiting FloorUpdate call proceed.
            isFloorUpdate = false;
        }

        /// <summary>
        /// Re-sends the unit already stored at pos_ to control_ as a single-entry update, without
        /// contacting the server.
        /// </summary>
        public void MapUpdate( int pos_ )
        {
            var update = new Http.Dungeon.UpdateUnit()
            {
                pos = pos_,
                unit = model_.floorCtx.floor.unit[pos_]
            };
            control_.MapUpdate(new UpdateUnit[] { update });
        }

        /// <summary>
        /// Lists the bundles the floor needs: the stage scene, three effect prefabs, the gate
        /// devil's model when gk_id is nonzero, then every ring icon name. For example, a nonzero
        /// gk_id with 3 icon names gives 4 + 1 + 3 = 8 paths; a null floorCtx gives an empty array.
        /// </summary>
        string[] GetLoadFilePaths()
        {
            if (model_.floorCtx == null)
            {
                return new string[0];
            }

            var paths = new string[]
            {
                model_.floorCtx.scene_file + ".unity",
                "eff_ui_dungeon_heal.prefab",
                "eff_ui_dungeon_rebirth.prefab",
                "eff_ui_dungeon_trap_effect.prefab"
            };

            // ゲート悪魔
            var gd_id = model_.CurrentStage.info.gk_id;
            if( gd_id != 0 ) {
                System.Array.Resize(ref paths, paths.Length + 1);
                paths[paths.Length - 1] = Common.Static.GetDevilModelPath( Common.Context.FindDevil(gd_id).img );
            }
            
            // Ring Icon
            var ring_icon_index = paths.Length;
            var ring_icons = Model.icons_names;
            System.Array.Resize(ref paths, paths.Length + ring_icons.Length);
            ring_icons.CopyTo( paths, ring_icon_index );

            return paths;
        }

        void ConnectError( int res )
        {
            // Negative codes, such as the -1 from the action point dialog, cause no scene change.
            if( res < 0 )
                return ;

            // Returns to Map without return, unloading this scene and clearing the scene stack,
            // with a default Map argument and a fade wipe.
            var attr = Sys.Scene.Attribute.NoReturn;
            attr.unload = true;
            attr.clearStack = true;
            attr.arg = new Map.Argument( null, null, 0, 0, false, null, null, false, false, false, -1, 0 );
            attr.wipe = Wipe.Fade;
            TALVORA.Common.Singleton<Common.Context>.Instance.SetEnableClearCamera( true );
            OnNextScene( "Map", attr );
        }

        /// <summary>
        /// Runs in three stages: get the floor context, load the asset bundles, then load the stage
        /// scene. Each stage waits on a flag or operation before the next begins.
        /// </summary>
        IEnumerator SetupProc()
        {
            Common.UI.Indicator.Start(true);
            // API Floor entry or resume reply
            {
                var conn_done = false;
                // The server is only called when no floor context was passed in; is_resume_dungeon
                // picks resume over a fresh entry.
                if( model_.floorCtx == null )
                {
                    if( is_resume_dungeon )
                    {
                        connect_.RequestFloorResume( (GateDungeonFloorResumeResponse _res, int res_code) =>
                        {
                            if (res_code == 0)
                            {
                                // success
                                model_.setup( _res.ctx );
                                // Only the resume response supplies dungeonId; the entry path
                                // keeps the id taken from the scene argument.
                                model_.dungeonId = _res.dungeonId;
                                model_.UpdateStepNum = _res.update_step_num;

                            // dp update
                                Game.PlayerInfo.Model.User.dpmx = _res.ctx.dp_max;
                                Game.PlayerInfo.Model.User.dp_spn = _res.ctx.dp_recover_sec;
                                Game.PlayerInfo.Model.User.dp_rec_ts= _res.ctx.dp_next_recover_ts;
                                Game.PlayerInfo.Model.SetDp( _res.ctx.dp );

                            }
                            else
                            {
                                // error
                                ConnectError( res_code );
                            }
                            conn_done = true;
                        } );
                    }
                    else
                    {
                        // The ignore-goal preference is reset to 0 only on a fresh entry; a resume
                        // keeps its stored value.
                        PlayerPrefs.SetInt(Model.ignore_goal_pref,0);
                        connect_.RequestFloorEntry( (GateDungeonFloorEntryResponse _res, int res_code) =>
                        {
                            if (res_code == 0)
                            {
                                // success
                                model_.setup( _res.ctx );
                                model_.UpdateStepNum = _res.update_step_num;

                            // dp update
                                Game.PlayerInfo.Model.User.dpmx = _res.ctx.dp_max;
                                Game.PlayerInfo.Model.User.dp_spn = _res.ctx.dp_recover_sec;
                                Game.PlayerInfo.Model.User.dp_rec_ts = _res.ctx.dp_next_recover_ts;
                                Game.PlayerInfo.Model.SetDp( _res.ctx.dp );
                            }
                            else
                            {
                                // error
                                ConnectError( res_code );
                            }
                            conn_done = true;
                        },
                        model_.dungeonId,
                        model_.currentFloor,
                        model_.mainSummoner,
                        model_.subSummoner,
                        model_.mainIdx,
                        model_.subIdx,
                        floorEntryType,
                        isBoost);
                    }
                }
                else
                {
                    // no api
                    model_.setup( model_.floorCtx );
                    conn_done = true;
                }

                while( !conn_done )
                    yield return null;
            }

            // On a connection error the progress is marked done and removed before stopping; the
            // scene change is left to ConnectError, which runs in the response callback.
            if (connect_.error)
            {
                setDoneProgress(ProgressID_Setup, true);
                removeProgress(ProgressID_Setup);
                Common.UI.Indicator.Stop();
                yield break;
            }

            // Abダウンロード
            loadedAB = false;
            {
                var paths = GetLoadFilePaths();
                // The callback sets abError before loadedAB, so the wait below sees the final
                // error state. On failure it also removes the progress, which is why the abError
                // branch further down only stops the indicator.
                Common.AbInitLoader.Setup((bool _success) => {
                    abError = !_success;
                    loadedAB = true;
                    if (abError)
                    {
                        TALVORA.Common.Singleton<Common.Context>.Instance.SetEnableClearCamera(true);
                        removeProgress(ProgressID_Setup);
                    }
                });
                // The floor bundles and the serif data are both requested here; the wait below
                // ends when the AbInitLoader callback sets loadedAB.
                TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData(paths), null, false);
                TALVORA.Ab.Manager.Download( Game.Facility.Serif.GetData(), null);
                while (!loadedAB) yield return null;
            }

            if (abError)
            {
                Common.UI.Indicator.Stop();
                yield break;
            }

            // ステージ
            asyncStage = SceneManager.LoadSceneAsync(model_.floorCtx.scene_file);
            // If Unity cannot start the stage load, setup stops here.
            if (asyncStage == null)
            {
                Common.UI.Indicator.Stop();
                yield break;
            }

            while (!asyncStage.isDone)
                yield return null;

            setDoneProgress(ProgressID_Setup, true);
            removeProgress(ProgressID_Setup);
            Common.UI.Indicator.Stop();
        }

        IEnumerator ReloadDungeon()
        {
            // A wipe covers the screen while the stage is swapped, then plays out once control_
            // has restarted.
            var transition = Sys.UI.Manager.Create<Common.SceneWipe>("Prefabs/Common/triangle_wipe", null, null, null, TALVORA.uGUI.Layer.UI, false);
            transition.Play(true);
            while (!transition.IsDone) yield return null;

            // 現在のステージを削除
            var go = GameObject.FindGameObjectWithTag("scene");
            Object.Destroy(go);

            // ステージ
            asyncStage = SceneManager.LoadSceneAsync(model_.floorCtx.scene_file);
            if (asyncStage == null)
            {
                yield break;
            }
            while (!asyncStage.isDone)
                yield return null;

            control_.Restart();

            transition.Play(false);
            while (!transition.IsDone) yield return null;

            Object.Destroy(transition.gameObject);
        }

        public void Reload()
        {
            // Runs the reload as a coroutine registered under the "dungeon" key.
            startCoroutine( "dungeon", ReloadDungeon() );
        }

    }
}
