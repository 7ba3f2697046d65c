/*
 * Scene lifecycle for the summoner detail dialog. ReceiveArgument stores either a summoner record
 * or a user id; when a user id is given, OnInitScene sends a friend party request under a progress
 * entry and replaces the summoner with the one returned. If that request failed, OnStartScene
 * returns to the title and the later control, stop and end steps return early. Otherwise each step
 * forwards to Control, and OnBackScene asks it to close the view.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common.Animation;
using Peltevex.Common.Scene;
using Http = Peltevex.Http;
using HttpSCSummoner = Peltevex.Http.Summoner.SCSummoner;
using Peltevex.Scenes.SummonerSkillSimple;

namespace Peltevex.Scenes.SummonerSimple {
    //------------------------------------------------------------

    public class Scene : Base {
        //--------------------
        // 定数
        //--------------------

        // プログレスＩＤ
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

        //--------------------
        // メンバ変数
        //--------------------
        private Control control_;
        private Model model_;
        private HttpSCSummoner summoner_;

        private Connect connect_ = new Connect();
        /// <summary>
        /// -1 means no user id was given, so no request is sent.
        /// </summary>
        private int user_id_ = -1;

        //------------------------------
        // シーンの初期化
        // OnLoadSceneの変わりにこっちを使う
        //------------------------------
        public override void OnInitScene() {
            control_.OnInit();

            // Without a user id the connection error flag keeps its default of false and summoner_
            // comes straight from the argument.
            if(user_id_ != -1) {
                //通信
                this.Connect();
            }
        }

        //------------------------------
        // シーンの開始(レイヤーが初期化された)
        //------------------------------
        public override void OnStartScene() {
            if (connect_.error) {
                // The dialog is never created on this path.
                Peltevex.Common.Static.ReturnTitle();
                return;
            }
            control_.OnStart(summoner_);
        }

        //------------------------------
        // シーンの操作開始
        //------------------------------
        public override void OnStartControl() {
            if (connect_.error) {
                return;
            }

            // 戻る許可
            enableBack = true;

            control_.StartControl();
        }

        //------------------------------
        // シーンの操作終了
        //------------------------------
        public override void OnStopControl() {
            if (connect_.error) {
                return;
            }

            // 戻る不許可
            enableBack = false;

            control_.StopControl();
        }

        //------------------------------
        // シーンの終了
        //------------------------------
        public override void OnEndScene() {
            if (connect_.error) {
                return;
            }

            control_.OnEnd();
        }

        //------------------------------
        // シーンの強制破棄
        //------------------------------
        protected override void OnOverrideDestroyScene() {
            // uGUIグループクリア
            TALVORA.uGUI.Manager.ClearGroup("summoner_simple");
        }

        //------------------------------
        // シーンの戻る
        //------------------------------
        public override void OnBackScene() {
            control_.OnBack();
        }

        //------------------------------------------------------------
        // 子シーン呼び出し
        //------------------------------------------------------------
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
            // An empty id goes back to the previous scene; any other id replaces this scene, with
            // attr passed along.
            if (string.IsNullOrEmpty(sceneId)) {
                Peltevex.Sys.Scene.Manager.Back();
            }
            else {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        //------------------------------
        // シーンの追加(レイヤーが積み重なる)
        //------------------------------
        public void OnAddScene(string sceneId, object arg) {
            // Stacks the named scene on top with arg; Control uses this to open the skill detail.
            Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
        }

        //------------------------------
        // 情報受信
        //------------------------------
        private void ReceiveArgument(string prevSceneId, Scenes.SummonerSimple.Argument arg) {
            // user_id_ stays -1 when the argument was built from a summoner record.
            summoner_ = arg.summoner;
            user_id_ = arg.user_id;
            model_.User_name = arg.user_name;
        }

        //------------------------------------------------------------
        // サーバー接続
        //------------------------------------------------------------
        private void Connect() {
            //プログレス開始
            addProgress(ProgressID_Connect);

            // A null response leaves summoner_ as the argument gave it, which is null for the user
            // id constructor, so the view stays unset. The progress entry is marked done whether
            // or not the request succeeded.
            connect_.RequestFriendParty(user_id_, (_res, res_code) => {
                if(_res != null) {
                    summoner_ = _res.summoner;
                }

                //プログレス完了
                setDoneProgress(ProgressID_Connect);
            });
        }
    }
}
