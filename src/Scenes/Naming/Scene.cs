/*
 * Runs the naming scene. Lifecycle calls are forwarded to Control, and back presses go to
 * Control.OnBack, which closes the dialog or returns to gender selection instead of leaving.
 * ConnectUserCreate sends the chosen name and gender to the server. On success it records the
 * gender and requests the tutorial battle entry, and that response is packed into a chain of scene
 * arguments leading from a drama through loading into battle. ReceiveArgument stores the random
 * names passed in by the previous scene.
 */
using System;
using Peltevex.Http.Tutorial;

using Common = Peltevex.Common;
using Text = TALVORA.Text.Manager;
using static Peltevex.Game.PlayerInfo.Model;
using Peltevex.Game;

namespace Peltevex.Scenes.Naming {
    /// <summary>
    /// 命名シーンクラス
    /// </summary>
    public class Scene : Common.Scene.Base {
        /// <summary>
        /// コントロール
        /// </summary>
        private Control control_ = null;
        
        /// <summary>
        /// モデル
        /// </summary>
        private Model model_ = null;
        
        /// <summary>
        /// コネクト
        /// </summary>
        private Connect connect_ = new Connect();

        /// <summary>
        /// 初期化した時に呼ぶ
        /// </summary>
        public override void OnInitScene() {
            control_.OnInit();
        }

        /// <summary>
        /// シーンが開始された時に呼ばれる
        /// </summary>
        public override void OnStartScene() {
            // Back is enabled at scene start; OnStopControl disables it and OnStartControl does
            // not turn it back on.
            enableBack = true;
            control_.OnStart();
        }

        /// <summary>
        /// 操作開始にする
        /// </summary>
        public override void OnStartControl() {
            control_.StartControl();
        }

        /// <summary>
        /// 操作終了にする
        /// </summary>
        public override void OnStopControl() {
            enableBack = false;
            control_.StopControl();
        }

        /// <summary>
        /// シーンが終了される時に呼ばれる
        /// </summary>
        public override void OnEndScene() {
            control_.OnEnd();
        }

        /// <summary>
        /// シーンを破棄する時に呼ばれる
        /// </summary>
        protected override void OnOverrideDestroyScene() {
            // Removes the party background and every UI object registered in the "Naming" group,
            // which includes the views, cards and dialog created here.
            Game.Party.BG.Remove();
            TALVORA.uGUI.Manager.ClearGroup("Naming");
        }

        /// <summary>
        /// 前のシーンへ戻る
        /// </summary>
        public override void OnBackScene() {
            // Back stays inside this scene rather than returning to the previous one.
            control_.OnBack();
        }

        /// <summary>
        /// 次のシーンへを開始する
        /// </summary>
        /// <param name="sceneId">シーンID</param>
        /// <param name="attr">シーン属性</param>
        public void OnNextScene( string sceneId = null,Sys.Scene.Attribute attr = null ) {
            // A null or empty id pops back to the previous scene instead of changing to a new one.
            if( string.IsNullOrEmpty( sceneId ) ) {
                Sys.Scene.Manager.Back();
            } else {
                Sys.Scene.Manager.Change( sceneId,attr );
            }
        }

        /// <summary>
        /// ユーザーを作成して接続する
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="is_male">男性か</param>
        /// <param name="onConnectFailed">接続失敗時に呼ばれる</param>
        /// <param name="is_skip">スキップするか</param>
        public void ConnectUserCreate(string name,bool is_male,Action onConnectFailed,bool is_skip = false)
        {
            // Gender code sent to the server: 0 for male, 1 for female.
            int gender = 0;
            if (is_male == false)
            {
                gender = 1;
            }

            connect_.RequestUserCreate(name,gender,(TutorialUserCreateResponse _res)=>{
                // A null response runs the caller's failure action, which Control uses to close
                // the dialog.
                if(_res != null)
                {
                    // With is_skip set, a successful response ends here, with no gender stored and
                    // no further request.
                    if(is_skip)
                    {

                    }
                    else
                    {
                        if(is_male)
                        {
                            // gnd gets the same 0/1 code that was sent in the request.
                            User.gnd = 0;
                        }
                        else
                        {
                            User.gnd = 1;
                        }
                        // The quest id and name from user creation are passed on to the battle
                        // argument.
                        OnNextConnect(name,_res.tutorial_quest_id,_res.tutorial_quest_name);
                    }
                }
                else
                {
                    onConnectFailed?.Invoke();
                }
            });
        }

        /// <summary>
        /// 引数を受け取る
        /// </summary>
        /// <param name="prevSceneId">前のシーンID</param>
        /// <param name="arg">引数データ</param>
        void ReceiveArgument( string prevSceneId,Argument arg ) {
            // Copies the names from the previous scene's argument into this scene's model.
            model_.rand_names = arg.rand_names;
        }

        /// <summary>
        /// 次にコネクトする
        /// </summary>
        /// <param name="name_">名称</param>
        /// <param name="tutorial_quest_id">チュートリアルのクエストID</param>
        /// <param name="tutorial_quest_name">チュートリアルのクエスト名</param>
        private void OnNextConnect(string name_,int tutorial_quest_id,string tutorial_quest_name)
        {
            // The name is stored as text system data "user_name" before the battle request.
            Text.SetSystemData("user_name",name_);

            Battle.Connect _connect;
            _connect = new Battle.Connect();
            _connect.RequestTutorialEntry((TALVORA.Http.Response _res,int _code,string _msg)=>{
                // Only a zero code with a response continues; otherwise nothing further happens
                // and the scene stays as it is.
                if(_code == 0 && _res != null)
                {
                    TutorialBattleEntryResponse response = _res as TutorialBattleEntryResponse;
                    Sys.Scene.Attribute unload_drama_att = Sys.Scene.Attribute.NoReturnFade;

                    Sys.Scene.Attribute unload_battle_att = Sys.Scene.Attribute.NoReturnNoAnim;
                    // The battle argument carries the entry response and the quest id and name
                    // from user creation.
                    unload_battle_att.arg = new Battle.Argument(response, tutorial_quest_id, tutorial_quest_name, 1, 0, 0, false, false, false,false);

                    TutorialBattleEntryResponse btl_response = _res as TutorialBattleEntryResponse;
                    Sys.Scene.Attribute attr = Sys.Scene.Attribute.NoReturnFade;
                    attr.unload = true;
                    // The load argument lists the asset bundles the battle needs, from the stage,
                    // parties, enemies, items and helper, and names "Battle" with
                    // unload_battle_att to follow.
                    attr.arg = new Load.Argument(
                        Game.Load.Model.GetBattleAssetBundle(btl_response.btl_bd , btl_response.stage_name , btl_response.parties , btl_response.enemies , btl_response.enemy_src , btl_response.item,btl_response.helper, null )
                        , "Battle", unload_battle_att);

                    // The drama argument names "Load" and carries attr, so this one attribute
                    // holds the whole chain: drama, then loading, then battle.
                    unload_drama_att.arg = new Drama.Argument(Common.Static.TutorialPrefix + "002", "Load", attr);

                    OnNextScene("Drama",unload_drama_att);
                }
            });
        }
    }
}
