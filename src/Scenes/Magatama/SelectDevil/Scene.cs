/*
 * Runs the devil-selection scene for magatama work. On init it starts the magatama request and the
 * asset bundle load for the "buildup" stage, tracking each with a progress id, and a Loading
 * coroutine shows an indicator if they take longer than a second. If the stage object already
 * exists it is reused and left loaded on exit; otherwise it is loaded after the previous scene is
 * destroyed and unloaded with this one. Lifecycle events reach Control only when neither request
 * nor bundle load failed, and results from SortFilter, DevilSimple and Equip update the Model
 * before Control's next start.
 */
using System;
using System.Collections;
using UnityEngine;
using uGUI = TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Sys.Scene;
using UnityEngine.SceneManagement;
using Peltevex.Http.Devil;
using Peltevex.Game.Chat;
using Peltevex.Game.MainMenu;

namespace Peltevex.Scenes.Magatama.SelectDevil
{
    //! シーン
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// Replaced with a new instance on each Connect call, so error reflects the latest request.
        /// </summary>
        private Connect connect_ = new Connect();
        private Control control_;
        private Model model_;
        /// <summary>
        /// Remembers the last added scene so Control's OnStart and OnEnd can tell which overlay is
        /// returning.
        /// </summary>
        private string add_scene = string.Empty;
        /// <summary>
        /// Set once the stage bundle is ready or found already present; LoadBuildup waits on it.
        /// </summary>
        private bool loadedStage = false;
        /// <summary>
        /// Non-null once the stage load starts, so OnDestroyedPrevScene does not start it twice.
        /// </summary>
        private AsyncOperation asyncStage;
        /// <summary>
        /// True when the buildup stage object already existed, so this scene neither loads nor
        /// unloads it.
        /// </summary>
        private bool inheriteStage = false;   //!< 引き継いだかどうか

        /// <summary>
        /// Progress keys hashed from labels, used to track the request, the bundle and the stage
        /// load separately.
        /// </summary>
        private readonly uint ProgressID_Connect = calcHash("connect");
        private readonly uint ProgressID_Ab = calcHash("ab");
        private readonly uint ProgressID_Buildup = calcHash("buildup");

        /// <summary>
        /// Set when the bundle load reports failure; it blocks the lifecycle the same way a request
        /// error does.
        /// </summary>
        private bool abError;

        /// <summary>
        /// Each progress entry is registered before its work starts, so Loading never sees it as
        /// absent.
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();

            addProgress(ProgressID_Connect);
            this.Connect(true);

            addProgress(ProgressID_Ab);
            this.LoadAB();

            startCoroutine("Loading", this.Loading());
        }

        /// <summary>
        /// Called after the previous scene is gone; the stage is loaded only if it was not
        /// inherited and no load has started.
        /// </summary>
        public override void OnDestroyedPrevScene()
        {
            // 自身の buildup が無ければロードする
            if (!inheriteStage && asyncStage == null)
                startCoroutine("buildup", this.LoadBuildup());
        }

        public override void OnStartScene()
        {
            // After a failed request or bundle load the scene skips Control entirely, since the
            // view may never have been built.
            if (connect_.error || this.abError)
                return;

            control_.OnStart(add_scene);
            // Cleared after use so a later start without an added scene counts as a plain return.
            this.add_scene = string.Empty;
        }

        public override void OnStartControl()
        {
            if (connect_.error || this.abError)
                return;

            enableBack = true;
            control_.StartControl();
        }

        public override void OnStopControl()
        {
            if (connect_.error || this.abError)
                return;

            enableBack = false;
            control_.StopControl();
        }

        public override void OnEndScene()
        {
            if (connect_.error || this.abError)
                return;

            control_.OnEnd(add_scene);
        }

        protected override void OnOverrideDestroyScene()
        {
            // An inherited stage is left in place for the scene that owns it.
            if (!inheriteStage)
            {
                // 空のシーンにする
                UnityEngine.SceneManagement.SceneManager.LoadScene("empty");

                // ステージのリソースをアンロードする
                global::TALVORA.Ab.Manager.Unload("buildup.unity", false);
            }

            // 作成したビューをクリアする
            uGUI.Manager.ClearGroup("magatama_select_devil");
        }

        public override void OnBackScene()
        {
            // During tutorial 319 back is ignored so the player cannot leave the awakening
            // tutorial.
            if(model_.igt != null && model_.igt.id == 319)
            {
                return;
            }

            base.OnBackScene();
        }

        //! 次のシーンへ
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // Null or empty goes back in the scene stack; any other id replaces this scene.
            if (string.IsNullOrEmpty(sceneId))
            {
                Manager.Back();
                return;
            }

            Manager.Change(sceneId, attr);
        }

        //! シーンを追加する
        public void OnAddScene(string sceneId, object arg = null)
        {
            // Recorded before Manager.Add so Control sees the id when this scene ends and
            // restarts.
            add_scene = sceneId;
            Manager.Add(sceneId, arg);
        }

        /// <summary>
        /// マガタマ所持魔魂リストの取得 通信
        /// </summary>
        private void Connect(bool is_equip = false)
        {
            // Marks the request as pending so Loading keeps waiting.
            setDoneProgress(ProgressID_Connect, false);

            // A new Connect object resets error before the request.
            connect_ = new Connect();
            connect_.RequestMagatama((res, res_code) =>
            {
                if( res_code == 0 )
                {
                    model_.resp = res;
                    model_.Initialize(res.stock, res.devil_max);
                }
                else
                {
                    // On failure the scene backs out without filling the Model.
                    OnBackScene();
                }
                // The progress is marked done on success and failure alike, so Loading always
                // stops waiting.
                setDoneProgress(ProgressID_Connect, true);
            }, is_equip);
        }

        //! ソート・フィルタからの結果受け
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
        {
            // The indices from SortFilter are cast to the Model's enums and applied before
            // re-sorting; only the first filter index is used.
            model_.SortIndex = (Model.Sort)res.sortIndex;
            model_.FilterType = (Model.Filter)res.filterType;
            model_.FilterIndex = res.filterIndex1;
            model_.SetOrder(res.ascend);

            model_.SortAndFilter();
        }

        //! 魔魂ドラフトからの結果受け
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res)
        {
            // Stored for Control to apply when this scene starts again.
            model_.updateDevil = res.devil;
        }

        //! マガタマ装備からの結果受け
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Magatama.Equip.Result res)
        {
            // With changed devils the Model is updated and re-sorted and equipUpdate asks Control
            // for a full reload; an empty list clears the flag.
            if (res.devils.Count > 0)
            {
                model_.UpdateDevils(res.devils.ToArray());

                model_.SortAndFilter();
                model_.equipUpdate = true;
            }
            else
            {
                model_.equipUpdate = false;
            }
        }

        //! Assetbundle の非同期読み込みを行う
        private void LoadAB()
        {
            // Only objects tagged "scene" are checked for an existing stage named "buildup".
            var objs = GameObject.FindGameObjectsWithTag("scene");

            // buildup
            if (Array.Exists(objs, (T) => { return T.name == "buildup"; }))
            {
                // An existing stage counts as loaded, so no buildup progress is added and
                // LoadBuildup is never needed.
                this.loadedStage = true;
                this.inheriteStage = true;
                this.setDoneProgress(ProgressID_Ab, true);
            }
            else
            {
                // The buildup progress is registered before loading so isDoneProgressAll waits for
                // the stage as well.
                addProgress(ProgressID_Buildup);

                global::TALVORA.Ab.Manager.Load(global::TALVORA.Ab.Manager.GetData("buildup.unity"), null, false);

                Common.AbInitLoader.Setup(
                    (_success) =>
                    {
                        this.loadedStage = true;
                        // The bundle progress is marked done even on failure, with abError
                        // recording the outcome.
                        this.abError = !_success;
                        this.setDoneProgress(ProgressID_Ab, true);

                        // AB のロードに失敗した
                        if (this.abError)
                        {
                            // Removing the buildup progress on failure stops Loading from waiting
                            // for a stage that will not load.
                            removeProgress(ProgressID_Buildup);
                        }
                    }
                );
            }
        }

        //! buildup シーンをロードする
        private IEnumerator LoadBuildup()
        {
            // Waits once per frame until the bundle callback has run.
            while (!this.loadedStage)
                yield return null;

            if (this.abError)
                yield break;

            this.asyncStage = SceneManager.LoadSceneAsync("buildup");

            // With no async operation the buildup progress is never marked done.
            if (this.asyncStage == null)
                yield break;

            while (!this.asyncStage.isDone)
                yield return null;

            // The stage counts as ready only after the async load reports done.
            this.setDoneProgress(ProgressID_Buildup, true);
        }

        //! ロード画面
        private IEnumerator Loading()
        {
            // 通信が終わるまで待つ
            while (!checkDoneProgress(ProgressID_Connect))
                yield return null;

            // 通信エラーがあったら終了
            if (connect_.error || this.abError)
                yield break;

            // ロードが１秒以内に終了したなら終了
            var currentTime = Time.realtimeSinceStartup;
            // A one-second grace period: if everything finishes within it, e.g. started at 10.0
            // and done at 10.4, no indicator is shown.
            var waitTime = currentTime + 1f;
            while (Time.realtimeSinceStartup < waitTime)
            {
                if (isDoneProgressAll())
                    yield break;

                yield return null;
            }

            // Tracks whether this coroutine started the indicator so it stops only its own.
            var isIndicator = false;

            // すべて終わっていないならロード画面を出す
            if (!isDoneProgressAll())
            {
                // The indicator is shown only when work is still pending after the grace second.
                Indicator.Start(false);
                isIndicator = true;
            }

            while (!isDoneProgressAll())
            {
                yield return null;
            }

            // Stopped once every tracked progress has finished.
            if (isIndicator)
                Peltevex.Common.UI.Indicator.Stop();
        }
    }
}
