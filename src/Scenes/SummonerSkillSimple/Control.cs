/*
 * Runs the skill detail dialog for its scene, in the same pattern as the summoner dialog: OnStart
 * mounts the back key and creates the view once, StartControl sets the close callback to send the
 * scene back, and StopControl clears it. The back button and back key both call Close, which only
 * starts the closing animation; the scene leaves when the view raises onClosed. Awake creates the
 * Mode state machine and Update advances it each frame.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Scene;
using Peltevex.Scenes.SummonerSkillSimple;

namespace Peltevex.Scenes.SummonerSkillSimple {
    public class Control : MonoBehaviour, IBackKey {
        //------------------------------
        // 定数
        //------------------------------

        // ステート
        private enum State {
            None = 0,
            Init,
            Wait,
            Term,
        }

        //------------------------------
        // メンバ変数
        //------------------------------

        private Scene scene_;
        private View view_;

        private TALVORA.Common.Mode mode_;

        //------------------------------
        // 初期化
        //------------------------------
        public void OnInit() {
        }

        //------------------------------
        // 開始準備完了
        //------------------------------
        public void OnStart(Http.SummonerSkill.SCSummonerSkillLineup lineup_, Http.SummonerSkill.SCBD skill) {
            // Mounted on each call, before the view check; OnDestroy unmounts it.
            TALVORA.Scene.BackKey.Mount(this);

            if (this.view_ == null) {
                // Created only the first time, so a later OnStart keeps the existing dialog.
                this.view_ = Scenes.SummonerSkillSimple.View.Create(lineup_,skill);

                // スメモニ一覧
                mode_.set(State.Wait);
            }
        }

        //------------------------------
        // 操作開始
        //------------------------------
        public void StartControl() {
            // With no id, OnNextScene calls the scene manager's Back.
            view_.onClosed = () => {
                // シーン終了
                scene_.OnNextScene();
            };
        }

        //------------------------------
        // 操作終了
        //------------------------------
        public void StopControl() {
            // Cleared so the closing event does nothing while control is stopped.
            view_.onClosed = null;
        }

        //------------------------------
        // 終了
        //------------------------------
        public void OnEnd() {

        }

        //------------------------------
        // 戻る
        //------------------------------
        public void OnBack() {
            view_.Close();
        }

        //------------------------------
        // バックキー入力
        public void OnBackKey() {
            view_.Close();
        }

        // 初期化ステート
        private void Init_Init() {
        }
        // 待機
        private void Wait_Init() {
        }
        private void Wait_Proc() {
        }
        // 終了
        private void Term_Init() {
            mode_.set(State.None);
        }

        void Awake() {
            // Must run before OnStart, which sets the Wait state.
            mode_ = TALVORA.Common.Mode.create<State>(this);
            mode_.set(State.None);
        }
        
        void Update() {
            mode_.proc();
        }

        private void OnDestroy() {
            TALVORA.Scene.BackKey.Unmount(this);
        }
    }
}
