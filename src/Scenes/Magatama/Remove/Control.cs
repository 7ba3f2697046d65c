/*
 * Drives the magatama-remove screen by wiring View callbacks to Scene actions. OnStart builds the
 * View once from the Model, adds the gold resource dialog and starts a tutorial drama when the
 * Model says so. StartControl and StopControl attach and detach the OK and close callbacks.
 * Confirming runs RemoveProc, which blocks input, waits for Scene.ConnectRemove and then either
 * returns to the previous scene or restores input on failure.
 */
using System.Collections;
using Peltevex.Game.Drama;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Magatama;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Magatama.Remove
{
    //! コントローラ
    public class Control : UnityEngine.MonoBehaviour
    {
        private Scene scene_;
        private Model model_;
        private View view_;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            if (view_ == null)
            {
                // The null check makes setup run only on the first start, so returning from an
                // added scene such as MagatamaSimple keeps the existing view.
                view_ = View.Create(model_.base_devil, model_.part, model_.money, model_.cost, model_.eventDiscount, model_.result_devil);

                // 所持通貨ウィンドウ生成
                // 所持通貨ビュー追加
                ResourceView.CreateDialog(ResourceType.Gold, view_.trs_res, uGUI.Layer.Overlay);

                // Long-press is set here rather than in StartControl, so it stays active while
                // StopControl has cleared the other callbacks.
                view_.onLongPressMaga = OnLongPressMaga;

                // チュートリアル時はドラマスタート
                if (model_.isTutorial)
                    OnTutorialStart(model_.tutorialIdx);
            }
        }

        // チュートリアル用ドラマスタート
        void OnTutorialStart(int idx)
        {
            // The index is zero-padded to three digits, e.g. 14 becomes "014", which is the drama
            // name View.OnTutorialDramaStart matches to tag the Yes button.
            var drama_name = string.Format("{0:D3}", idx);

            view_.OnTutorialDramaStart(drama_name);
            // The first callback fires when the drama ends, skipped or not; the second forwards
            // tag taps so the tagged button in the view is clicked.
            ViewOnDrama.Create(model_.igt, drama_name, (bool is_skip) =>
                {
                    OnTutorialEnd(idx);
                }, (string tag) =>
                {
                    OnTutorialTap(idx, tag);
                }, null, false, uGUI.Layer.Overlay);
        }

        // チュートリアルドラマータップコールバック
        void OnTutorialTap(int idx, string tag)
        {
            // Delegates to the view, which clicks the button carrying the tapped tag.
            view_.InvokeDramaTap(idx, tag);
        }

        // チュートリアルドラマー終了
        void OnTutorialEnd(int idx)
        {
            view_.OnTutorialDramaEnd(idx);
        }

        //! コントロール開始
        public void StartControl()
        {
            // Wiring these only during control means the view ignores OK and close while control
            // is stopped.
            view_.onClosed = OnClose;
            view_.onOk = OnRemoveMaga;
        }

        //! コントロール終了
        public void StopControl()
        {
            view_.onClosed = null;
            view_.onOk = null;
        }

        void OnClose()
        {
            scene_.OnNextScene();
        }

        void OnRemoveMaga()
        {
            StartCoroutine(RemoveProc());
        }

        void OnLongPressMaga(SCMagatama maga)
        {
            scene_.OnAddScene("MagatamaSimple", new MagatamaSimple.Argument(maga, false, false));
        }

        //! リムーブ処理
        IEnumerator RemoveProc()
        {
            // Callbacks are cleared before the request so a second tap cannot start another remove
            // while one is in flight.
            StopControl();

            var res_code = 0;

            yield return scene_.ConnectRemove(model_.base_devil, model_.part,
                (res_code_) =>
                {
                    // The lambda writes into the local so the code after the yield can branch on
                    // the server's result.
                    res_code = res_code_;
                });

            // リムーブ失敗した
            if (res_code > 0)
            {
                // Only a positive code counts as failure here; control is restored so the user can
                // retry or close.
                StartControl();
                yield break;
            }

            // A null scene id makes Scene go back to the previous scene, passing the filled
            // Result.
            scene_.OnNextScene(null);
        }

        //! 終了処理
        public void OnEnd()
        {
        }

        //! 戻り処理
        public void OnBack()
        {
            scene_.OnNextScene();
        }
    }
}
