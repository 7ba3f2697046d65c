/*
 * Scene entry for dungeon select. On init it forwards to Control and requests the area's dungeon,
 * holding a progress entry open until the reply arrives. The reply fills the player info and the
 * model. Every later hook returns early when the last reply reported an error, so Control never
 * starts on it. ReceiveArgument takes the area and floor from the caller, and ReceiveResult drops
 * the in-game tutorial after a party battle result. OnNextScene and OnAddScene are the transitions
 * Control uses.
 */
using System;
using UnityEngine;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Scenes.BattleDungeonParty;

namespace Peltevex.Scenes.DungeonSelect
{
    /// <summary>
	/// ダンジョン選択画面
	/// </summary>
    public class Scene : Common.Scene.Base
    {
        /// <summary>
        /// シーン名
        /// </summary>
        public const string Name = "dungeon_select";

        /// <summary>
        /// コントロール
        /// </summary>
        private Control control_;

        /// <summary>
        /// モデル
        /// </summary>
        private Model model_;

        /// <summary>
        /// 接続プログレスの識別ID
        /// </summary>
        private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

        /// <summary>
        /// 通信
        /// </summary>
        private Connect connect_ = new Connect();

        //-------------------------------
        // ステート遷移関数
        //-------------------------------

        /// <summary>
        /// シーン初期化のエントリ
        /// </summary>
        public override void OnInitScene()
        {
            control_.OnInit();

            // The request reads model_.areaID, so the argument must already be received when this
            // runs.
            Connect();
        }

        /// <summary>
        /// シーンの開始のエントリ
        /// </summary>
        public override void OnStartScene()
        {
            // The error flag reflects only the last reply; when it is set, the BGM, the view and
            // all controls are skipped.
            if (connect_.error)
            {
                return;
            }

			Sys.Sound.BGM.Player.DownloadAndPlay("bgm_gd");

            control_.OnStart();
        }

        /// <summary>
        /// シーン操作開始のエントリ
        /// </summary>
        public override void OnStartControl()
        {
            if (connect_.error)
            {
                return;
            }

            enableBack = true;
            control_.StartControl();
        }

        /// <summary>
        /// シーン操作停止のエントリ
        /// </summary>
        public override void OnStopControl()
        {
            if (connect_.error)
            {
                return;
            }

            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーン終了のエントリ
        /// </summary>
        public override void OnEndScene()
        {
            if (connect_.error)
            {
                return;
            }

            control_.OnEnd();
        }

        /// <summary>
        /// シーン破棄のリクエスト
        /// </summary>
        protected override void OnOverrideDestroyScene()
        {
            // Closes the chat created in Control.OnStart, then clears the UI group named after
            // this scene, which holds views created with Scene.Name such as the background and the
            // info banner.
            Game.Chat.Control.Close();

            TALVORA.uGUI.Manager.ClearGroup(Name);
        }

        /// <summary>
        /// バック発生のエントリ
        /// </summary>
        public override void OnBackScene()
        {
            base.OnBackScene();
        }

        //-------------------------------
        // リクエスト
        //-------------------------------

        /// <summary>
        /// ダンジョン画面への遷移申請
        /// </summary>
        /// <param name="attr"> 遷移属性 </param>
        public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            // A null or empty id goes back; otherwise the current scene is replaced, for example
            // by BattleDungeonParty with its argument attribute.
            if (string.IsNullOrEmpty(sceneId))
            {
                Sys.Scene.Manager.Back();
            }
            else
            {
                Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        /// <summary>
        /// シーンの追加申請
        /// </summary>
        /// <param name="sceneId"> 追加するシーンの名前 </param>
        /// <param name="arg"> 引数 </param>
        public void OnAddScene(string sceneId, object arg = null)
        {
            Sys.Scene.Manager.Add(sceneId, arg);
        }

        //-------------------------------
        // 引数と結果
        //-------------------------------

        /// <summary>
        /// 引数の受け取り
        /// </summary>
        /// <param name="prevSceneId"> 遷移前のシーンの名前 </param>
        /// <param name="arg"> 引数 </param>
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
            model_.areaID = arg.areaID;
            // floorID is 0 when the caller built the argument without one.
            model_.floorID = arg.floorID;
        }
        private void ReceiveResult(string prevSceneId, string resultSceneId, BattleDungeonParty.Result res)
        {
            // Clearing igt keeps StartControl from starting the tutorial drama again when this
            // scene regains control.
            model_.igt = null;
        }


        //-------------------------------
        // 初期通信
        //-------------------------------

        /// <summary>
        /// 初期化通信
        /// </summary>
        private void Connect()
        {
            // The progress entry is added before the request and marked done in the callback on
            // both branches.
            addProgress(ProgressID_Connect);
            connect_.RequestDungeon(model_.areaID, (GateDungeonResponse _res) =>
            {
                //エラー起こらない前提
                if (_res != null)
                {
                    // Player info, dungeon, moon and tutorial all come from this one reply; the
                    // model is filled even when the error flag was set, though the hooks then skip
                    // it.
                    Game.PlayerInfo.Model.Setup(_res.usr);
                    model_.Initialize(_res.dungeon, _res.moon);
                    model_.igt = _res.igt;
                }
                else
                {
                    // A null reply, including one that was not a GateDungeonResponse, sends the
                    // player back to the title.
                    Common.Static.ReturnTitle();
                }

                setDoneProgress(ProgressID_Connect);
            });
        }
    }
}
