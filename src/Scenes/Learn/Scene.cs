/*
 * Runs the learn scene's loading and lifecycle. OnInitScene registers progress entries, starts the
 * server request, prepares the "buildup" stage bundle and downloads voice data, then starts a
 * Loading coroutine that waits on all of them. The stage is reused when a matching scene object
 * already exists; otherwise LoadBuildup loads it once the previous scene is destroyed. Every
 * lifecycle callback returns early once the request or the bundle setup has failed (connect_.error
 * or abError). Results from child scenes update the model, and add_scene remembers which child
 * scene was opened last so control_ can react when the scene starts or ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Peltevex.Scenes.Learn {

    public class Scene : Common.Scene.Base {
        private Control control_;
        private Model model_;
        private Result result_;
        /// <summary>
        /// Created at construction so the error checks in the lifecycle callbacks have an object to
        /// read; Connect replaces it with a fresh instance.
        /// </summary>
        private Connect connect_ = new Connect();
        /// <summary>
        /// Becomes true once bundle setup has reported back or the stage is reused; LoadBuildup
        /// polls it before loading the stage.
        /// </summary>
        private bool loadedStage = false;
        private AsyncOperation asyncStage;
        /// <summary>
        /// True when an existing "buildup" object was found; the stage is then neither loaded nor
        /// unloaded by this scene.
        /// </summary>
        private bool inheriteStage = false;
        /// <summary>
        /// Set when bundle setup reports failure; it blocks the stage load and the lifecycle
        /// callbacks.
        /// </summary>
        private bool abError = false;
        // add scene
        private string add_scene = string.Empty;

        // プログレス
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");
        private readonly uint ProgressID_Ab = TALVORA.Scene.Base.calcHash("ab");
        private readonly uint ProgressID_Buildup = TALVORA.Scene.Base.calcHash("buildup");
        private readonly uint ProgressID_Voice = TALVORA.Scene.Base.calcHash("voice");

        public Scene() {}

        /// <summary>
        /// Connect and Ab progress are registered before any work starts, so Loading can never see
        /// an empty progress set and finish early.
        /// </summary>
        public override void OnInitScene() {
            addProgress(ProgressID_Connect);
            addProgress(ProgressID_Ab);

            this.control_.OnInit();

            this.Connect();
            this.LoadAB();
            LoadVoice();

            startCoroutine("Loading", Loading());
        }

        /// <summary>
        /// ステージシーン破棄後に呼出される
        /// (非同期のシーン遷移中に呼出)
        /// </summary>
        public override void OnDestroyedPrevScene() {
            // すでにあるものを流用
            if(!inheriteStage && asyncStage == null) {
                // Starts the stage load only if the stage is not reused and no load has begun yet
                // (asyncStage is still null).
                startCoroutine("buildup", LoadBuildup());
            }
        }

        public override void OnStartScene() {
            if(connect_.error || abError) {
                return;
            }
            Sys.Sound.BGM.Player.DownloadAndPlay("bgm_fusion", false);
            // ボイスキューシート登録
            Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
            // add_scene is empty on first entry and names the child scene after returning from
            // one.
            this.control_.OnStart(add_scene);
        }

        public override void OnStartControl () {
            if(connect_.error || abError) {
                return;
            }
            this.enableBack = true;
            this.control_.StartControl();
        }
        
        public override void OnStopControl () {
            if(connect_.error || abError) {
                return;
            }
            this.enableBack = false;
            this.control_.StopControl();
        }

        public override void OnEndScene() {
            if(connect_.error || abError) {
                return;
            }
            this.control_.OnEnd(add_scene);
        }

        protected override void OnOverrideDestroyScene() {
            // Only a stage this scene loaded itself is replaced with the "empty" scene and has its
            // bundle unloaded.
            if(!inheriteStage) {
                UnityEngine.SceneManagement.SceneManager.LoadScene("empty");
                TALVORA.Ab.Manager.Unload("buildup.unity");

            }
            // ボイスキュー解放
            Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
            TALVORA.uGUI.Manager.ClearGroup("learn");
        }

        public override void OnBackScene() {
            // コントロール側で戻る処理をしていなければ
            if (!control_.OnBack() && !model_.isTutorial) {
                Peltevex.Sys.Scene.Manager.Back(result_);
            }
        }

        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null) {
            // A null or empty id goes back carrying result_; any other id changes to that scene
            // with attr.
            if (string.IsNullOrEmpty(sceneId)) {
                // パラメータなし
                Sys.Scene.Manager.Back(result_);
            } else {
                // パラメータあり
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        public void OnAddScene(string sceneId, object arg = null) {
            // Recorded before adding so OnStart and OnEnd receive the child scene's id.
            add_scene = sceneId;
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        void ReceiveArgument(string prevSceneId, Argument arg) {
            this.model_.igt = arg.igt;
                this.model_.initialBaseDevilUniq = arg.uniq;
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res) {
            // 管理用
            if(res.type == 0) {
                this.model_.SortIndex = (Peltevex.Game.DevilList.Model.Sort)res.sortIndex;
                this.model_.FilterType = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
                this.model_.FilterIndex = res.filterIndex1;
                this.model_.SetOrder(res.ascend);
                this.model_.SortAndFilter();
            }
            // スキル学習
            else if(res.type == 1) {
                this.model_.SkillSortIndex = (Model.SkillSort)res.sortIndex;
                this.model_.SkillFilterIndex = res.filterIndex1;
                this.model_.SetSkillOrder(res.ascend);
            }
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Learn.LearnResult.Result res) {
            // A learned devil is collected in result_, and model and control are reset so the
            // screen rebuilds from the updated data.
            this.result_.AddDevil(res.devil);
            this.add_scene = "Learn.LearnResult";
            this.model_.Reset();
            this.control_.Reset();
        }
        
        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.Learn.LearnLvResult.Result res) {
            this.result_.AddDevil(res.devil);
            this.add_scene = "Learn.LearnLvResult";
            this.model_.Reset();
            this.control_.Reset();
        }

        void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.DevilSimple.Result res) {
            this.model_.updateDevil = res.devil;        
        }

        /// <summary>
        /// Connect progress is marked not done first, then marked done in the callback whether the
        /// request succeeded or not, so Loading always wakes and then checks connect_.error itself.
        /// </summary>
        private void Connect() {
            setDoneProgress(ProgressID_Connect, false);
            connect_ = new Connect();
            connect_.RequestLearn((res, res_code) => {
                if (res_code == 0) {
                    this.model_.Initialize(res);
                }
                else {
                    // A failed request leaves the scene through the normal back path instead of
                    // initializing the model.
                    OnBackScene();
                }
                setDoneProgress(ProgressID_Connect);
            });
        }

        private static Predicate<GameObject> isBuildupStage = (GameObject T) => {
            return T.name == "buildup";
        };
        private void LoadAB() {
            // Reuse applies when any object tagged "scene" is named "buildup".
            GameObject[] go = GameObject.FindGameObjectsWithTag("scene");
            if (Array.Exists<GameObject>(go, isBuildupStage)) {
                // 流用
                loadedStage = true;
                inheriteStage = true;
                setDoneProgress(ProgressID_Ab);
                return;
            }

            // レベルアップ演出用のステージを初期ロード対象に入れる
            addProgress(ProgressID_Buildup);
            TALVORA.Ab.Manager.Load(TALVORA.Ab.Manager.GetData("buildup.unity"));

            Common.AbInitLoader.Setup((bool _success) => {
                // Set even on failure so LoadBuildup stops waiting and can check abError.
                loadedStage = true;
                abError = !_success;
                setDoneProgress(ProgressID_Ab);
                if (abError) {
                    removeProgress(ProgressID_Buildup);
                }
            });
        }

        private void LoadVoice() {
            addProgress(ProgressID_Voice);
            TALVORA.Ab.Manager.Download(Peltevex.Game.Facility.Serif.GetData());

            // Voice progress is marked done whatever the outcome, so a failed download does not
            // hold the loading wait.
            Common.AbInitLoader.Setup((bool _) => {
                setDoneProgress(ProgressID_Voice);
            });
        }

        /// <summary>
        /// Polls each frame until bundle setup has answered, stops on failure, otherwise loads the
        /// "buildup" scene and marks Buildup done once it finishes.
        /// </summary>
        private IEnumerator LoadBuildup() {
            while(!loadedStage) {
                yield return null;
            }
            // ロード失敗していたら読み込みストップ
            if(abError) {
                yield break;
            }
            // シーン読み込み
            asyncStage = SceneManager.LoadSceneAsync("buildup");
            if(asyncStage == null) {
                yield break;
            }
            // 完了まで待機
            while (!asyncStage.isDone) {
                yield return null;
            }
            setDoneProgress(ProgressID_Buildup);
        }

        /// <summary>
        /// Waits for the request, gives up on error, then allows up to one second of quiet loading.
        /// Example: if everything is done at 0.4 s, it exits with no indicator; if loading ends at
        /// 2.5 s, the indicator shows from about 1 s to 2.5 s.
        /// </summary>
        private IEnumerator Loading() {
            // 通信を待って
            while (!checkDoneProgress(ProgressID_Connect)) {
                yield return null;
            }
            // 通信エラーなら終了
            if (connect_.error || abError) {
                yield break;
            }
            // 最低Ｎ秒待って
            float currentTime = Time.realtimeSinceStartup;
            const float WaitTime = 1f;
            float waitTime = currentTime + WaitTime;
            while (Time.realtimeSinceStartup < waitTime) {
                // すでにロード完了してるなら
                if(isDoneProgressAll()) {
                    yield break;
                }
                yield return null;
            }
            // ローディング開始
            bool isIndicator = false;
            if(!isDoneProgressAll()) {
                Common.UI.Indicator.Start();
                isIndicator = true;
            }
            // 完了まで待機
            while (!isDoneProgressAll()) {
                yield return null;
            }
            // ローディング終了
            if (isIndicator) {
                Common.UI.Indicator.Stop();
            }
        }
    }

}
