/*
 * Scene lifecycle for the skill detail dialog. ReceiveArgument stores the lineup entry and skill,
 * OnStartScene hands them to Control to build the view, and the control, stop, end and back steps
 * forward to Control. There is no server request here, so no step is skipped for a connection
 * error.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common.Animation;
using Peltevex.Common.Scene;
using Http = Peltevex.Http;
using Peltevex.Scenes.SummonerSkillSimple;

namespace Peltevex.Scenes.SummonerSkillSimple {
    //------------------------------------------------------------

    public class Scene : Base {
        //--------------------
        // メンバ変数
        //--------------------
        private Control control_;
        private Http.SummonerSkill.SCSummonerSkillLineup lineup_;
        /// <summary>
        /// Must be non-null by OnStartScene, since the view reads its icon type, name and
        /// description.
        /// </summary>
        private Http.SummonerSkill.SCBD skill_;

        //------------------------------
        // シーンの初期化
        // OnLoadSceneの変わりにこっちを使う
        //------------------------------
        public override void OnInitScene() {
            control_.OnInit();
        }

        //------------------------------
        // シーンの開始(レイヤーが初期化された)
        //------------------------------
        public override void OnStartScene() {
            control_.OnStart(lineup_, skill_);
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
            // uGUIグループクリア
            TALVORA.uGUI.Manager.ClearGroup("summoner_skill_simple");
        }

        //------------------------------
        // シーンの戻る
        //------------------------------
        public override void OnBackScene() {
            // Closes through the view's animation; the scene leaves once onClosed fires.
            control_.OnBack();
        }

        //------------------------------------------------------------
        // 子シーン呼び出し
        //------------------------------------------------------------
        public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null) {
            // An empty id goes back; any other id replaces the scene, with attr passed along.
            if (string.IsNullOrEmpty(sceneId)) {
                Peltevex.Sys.Scene.Manager.Back();
            }
            else {
                Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
            }
        }

        //------------------------------
        // 情報受信
        //------------------------------
        private void ReceiveArgument(string prevSceneId, Scenes.SummonerSkillSimple.Argument arg) {
            // lineup may be null when the argument was built from the skill alone or no lineup
            // entry matched.
            lineup_ = arg.lineup;
            skill_ = arg.skill;
        }
    }
}
