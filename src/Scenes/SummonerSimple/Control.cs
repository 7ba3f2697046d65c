/*
 * Runs the summoner detail dialog for its scene: OnStart mounts the back key and creates the view,
 * StartControl wires the view's skill and close callbacks, and StopControl clears them again.
 * Skill taps open the skill detail scene stacked on top, and the close callback sends the scene
 * back. A Mode state machine, created in Awake and advanced each frame in Update, is switched to
 * Wait once the view exists.
 */
using UnityEngine;
using TALVORA.uGUI;
using TALVORA.Scene;
using Peltevex.Scenes.SummonerSkillSimple;

namespace Peltevex.Scenes.SummonerSimple {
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
        private Model model_;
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
        public void OnStart(Http.Summoner.SCSummoner summoner) {
            // A second call does nothing, so the back key is not mounted twice and no second
            // dialog is created.
            if (view_ != null) {
                return;
            }

            TALVORA.Scene.BackKey.Mount(this);

            // The user name comes from the model, which Scene fills from its argument.
            view_ = View.Create(summoner, model_.User_name);

            // スメモニ一覧
            mode_.set(State.Wait);
        }

        //------------------------------
        // 操作開始
        //------------------------------
        public void StartControl() {
            // スキル
            view_.onClickSkill = (Http.Summoner.SCSummoner summoner, int skillID) => {
                // An id with no skill entry does nothing.
                Http.SummonerSkill.SCBD smn_skill = Peltevex.Common.Context.FindSummonerSkill(skillID);
                if (smn_skill != null) {
                    // With a lineup, the skill argument picks the entry whose id matches the
                    // skill; without one, only the skill data is passed.
                    if(summoner.lineup != null) {
                        var arg = new Scenes.SummonerSkillSimple.Argument(summoner.lineup, smn_skill);
                        scene_.OnAddScene("SummonerSkillSimple", arg);
                    }
                    else {
                        var arg = new Scenes.SummonerSkillSimple.Argument(smn_skill);
                        scene_.OnAddScene("SummonerSkillSimple", arg);
                    }
                }
            };

            // With no scene id, OnNextScene calls the scene manager's Back, leaving this scene.
            view_.onClosed = () => {
                // シーン終了
                scene_.OnNextScene();
            };
        }

        //------------------------------
        // 操作終了
        //------------------------------
        public void StopControl() {
            // Cleared so taps or close events arriving while control is stopped do nothing.
            view_.onClickSkill = null;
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
            // Close only starts the closing sound and animation; the scene leaves when the view
            // later raises onClosed.
            view_.Close();
        }

        //------------------------------
        // バックキー入力
        public void OnBackKey() {
            // Same route as OnBack, so both exits go through the view's closing animation.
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
            // Must exist before OnStart, which sets the Wait state.
            mode_ = TALVORA.Common.Mode.create<State>(this);
            mode_.set(State.None);
        }
        
        void Update() {
            mode_.proc();
        }

        private void OnDestroy() {
            // Pairs with the Mount in OnStart.
            TALVORA.Scene.BackKey.Unmount(this);
        }
    }
}
