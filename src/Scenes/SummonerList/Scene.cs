/*
 * Hosts the summoner list as a scene. Each lifecycle hook forwards to Control, and enableBack is
 * turned on and off together with control. The Receive methods update the Model from an incoming
 * Argument, from a SortFilter result or from a Summoner result. When tutorial 220 is in the active
 * tutorial list, OnInitScene starts a Setup coroutine: it registers a progress entry, waits for
 * the in-game tutorial check, stores the returned tutorial and re-sorts, then marks the entry done
 * and removes it. Forced destruction removes the background, closes chat and clears the
 * "summoner_list" UI group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Sys.Scene;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Summoner;
using Http = Peltevex.Http.Summoner;

namespace Peltevex.Scenes.SummonerList {
    //------------------------------------------------------------

    public class Scene : Base {
        //--------------------
        // 定数
        //--------------------

        // プログレスＩＤ
        private readonly uint ProgressID_Setup = TALVORA.Scene.Base.calcHash("smn_list_setup");

        //--------------------
        // メンバ変数
        //--------------------
        private Control control_;
        private Model model_;

        //------------------------------
        // シーンの初期化
        // OnLoadSceneの変わりにこっちを使う
        //------------------------------
        public override void OnInitScene() {
            control_.OnInit();
            // Setup runs only when this tutorial id is in the active list; otherwise no tutorial
            // state is fetched here.
            int tutorial_id = 220;
            if (Context.IsInGameTutorialList(tutorial_id)) {
                startCoroutine("summoner_list", Setup(tutorial_id));
            }
        }

        //------------------------------
        // シーンの開始(レイヤーが初期化された)
        //------------------------------
        public override void OnStartScene() {
            Peltevex.Sys.Sound.BGM.Player.DownloadAndPlay("bgm_home", false);

            control_.OnStart();
        }

        //------------------------------
        // シーンの操作開始
        //------------------------------
        public override void OnStartControl() {
            // 戻る許可
            enableBack = true;

            control_.StartControl();
        }

        //------------------------------
        // シーンの操作終了
        //------------------------------
        public override void OnStopControl() {
            // 戻る不許可
            enableBack = false;

            control_.StopControl();
        }

        //------------------------------
        // シーンの終了
        //------------------------------
        public override void OnEndScene() {
            control_.OnEnd();
        }

        //------------------------------
        // シーンの強制破棄
        //------------------------------
        protected override void OnOverrideDestroyScene() {
            //背景の削除
            Game.Party.BG.Remove();

            //Scene終了時及び個別シーンNoChangeとき　or　shutoff時
            Game.Chat.Control.Close();

            // uGUIグループクリア
            TALVORA.uGUI.Manager.ClearGroup("summoner_list");
        }
        //------------------------------
        // シーンの戻る
        //------------------------------
        public override void OnBackScene() {
            base.OnBackScene();
        }

        //------------------------------------------------------------
        // 子シーン呼び出し
        //------------------------------------------------------------
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
            // A null or empty id goes back instead of changing scene.
            if (string.IsNullOrEmpty(sceneId)) {
                base.OnBackScene();
            }
            else {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        //------------------------------
        // シーンの追加(レイヤーが積み重なる)
        //------------------------------
        public void OnAddScene(string sceneId, object arg = null) {
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        //------------------------------
        // 情報受信
        //------------------------------
        private void ReceiveArgument(string prevSceneId, Scenes.SummonerList.Argument arg) {
            model_.Initialize(arg.summoners);
            // A list arriving from the previous scene starts scrolled to the top.
            model_.scrollPos = 0.0f;
        }
        //------------------------------
        // 結果受信
        //------------------------------
        private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res) {
            // The result's sortIndex is cast straight to the Sort enum. Order and sort are then
            // applied, and the scroll position resets to the top.
            model_.SortIndex = (Scenes.SummonerList.Model.Sort)res.sortIndex;
            model_.SetOrder(res.ascend);
            model_.SortExec();
            model_.scrollPos = 0.0f;
        }
        /// <summary>
        /// Returning from the detail scene takes the list it sends back and the scroll position
        /// carried with it.
        /// </summary>
        private void ReceiveResult(string prevSceneId, string resultSceneId, global::Peltevex.Scenes.Summoner.Result res) {
            model_.Initialize(res.summoners);
            model_.scrollPos = res.scrollPos;
        }

        //------------------------------
        // 初期化
        //------------------------------
        public IEnumerator Setup(int tutorial_id) {
            // 進捗開始
            addProgress(ProgressID_Setup);

            // The callback may arrive on a later frame, so the loop yields once per frame until
            // the callback sets done.
            bool done = false;
            Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(tutorial_id, (res, res_code) => {
                // Only a zero result code stores the tutorial; done is set either way, so the
                // coroutine finishes even when the check fails.
                if (res_code == 0) {
                    model_.InGameTutorial = res.igt;
                    if (model_.IsInGameTutorial) {
                        // The list is re-sorted only when the tutorial turns out to be active.
                        model_.SortExec();
                    }
                }
                done = true;
            });
            while (!done) { yield return null; }
            
            // 進捗終了
            setDoneProgress(ProgressID_Setup);
            // Removing the entry after marking it done clears this setup's progress tracking.
            removeProgress(ProgressID_Setup);

        }
    }
}
