using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;

namespace Peltevex.Scenes.DungeonSelect.Info
{
    /// <summary>
    /// コントロール
    /// </summary>
    public class Control : MonoBehaviour
    {
        /// <summary>
        /// シーン
        /// </summary>
        private Scene scene_;
        /// <summary>
        /// モデル
        /// </summary>
        private Model model_;
        /// <summary>
        /// ビュー
        /// </summary>
        private View view_;

        /// <summary>
        /// モード：ステート管理用
        /// </summary>
        private TALVORA.Common.Mode mode_;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        private ButtonBack backButton_;

        /// <summary>
        /// 開始ステート
        /// </summary>
        private enum State
        {
            None,

            Init,   // 初期化
            Wait, // 待機
            Term,   // 終了待ち
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnInit()
        {
        }

        /// <summary>
        /// 開始
        /// </summary>
        public void OnStart()
        {
            if (view_ == null)
            {
                view_ = View.Create(model_.Info);

                backButton_ = ButtonBack.Create(view_.transform);

                // Moves to Wait only on the first start; the view is not rebuilt later.
                mode_.set(State.Wait);
            }
        }

        /// <summary>
        /// 操作開始
        /// </summary>
        public void StartControl()
        {
            backButton_.onClick = () =>
            {
                // The devil handler is cleared before the close animation so a tap during the fade
                // cannot open another scene.
                view_.onClickDevil = null;
                view_.Close();
            };
            view_.onBack = () =>
            {
                view_.onClickDevil = null;
                view_.Close();
            };
            view_.onClosed = () =>
            {
                // Called after the close animation ends; a null scene id means going back.
                scene_.OnNextScene();
            };
            view_.onClickDevil = (Http.Devil.SCDevil devil) =>
            {
                int devilid = devil.id;
                Http.Devil.SCBD bd = Common.Context.FindDevil(devilid);
                // The detail scene opens only for devils found in the master data.
                if (bd != null)
                {
                    var arg = new DevilSimple.Argument(devil, true, false);
                    scene_.OnAddScene("DevilSimple", arg);
                }
            };
        }

        /// <summary>
        /// 操作終了
        /// </summary>
        public void StopControl()
        {
            backButton_.onClick = null;
            view_.onClosed = null;
            view_.onClickDevil = null;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void OnEnd()
        {
        }

        /// <summary>
        /// バックボタン
        /// </summary>
        public void OnBack()
        {
            view_.Close();
        }

        // 以下ステート

        // [メモ]
        // public void Next_Init() 遷移時に１度呼ばれる
        // public void Next_Proc() mode_.proc()が呼ばれる毎に実行される

        /// <summary>
        /// 状態：初期化
        /// </summary>
        private void Init_Init()
        {
        }

        /// <summary>
        /// 状態：待機
        /// </summary>
        private void Wait_Init()
        {
        }
        private void Wait_Proc()
        {
        }

        private void Term_Init()
        {
            // Going back on entering Term, then None, ensures the transition is requested only
            // once.
            scene_.OnNextScene();
            mode_.set(State.None);
        }

        // 以下 MonoBehaviour 継承部分

        // [メモ] 関数定義処理順
        // 1. Awake
        // 2. OnEnable
        // 3. Start
        // 4. Update

        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {
            // The state machine must exist before Update calls proc, so it is built in Awake.
            mode_ = TALVORA.Common.Mode.create<State>(this);
            mode_.set(State.None);
        }

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            // Advances the current state once per frame.
            mode_.proc();
        }

        /// <summary>
        /// 終了直前
        /// </summary>
        void OnDestroy()
        {
        }
    }
}
