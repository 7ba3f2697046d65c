/*
 * Drives the magatama set screen. OnStart creates the view once and may start a tutorial drama,
 * StartControl and StopControl bind and clear close and OK, and OK runs SetProc, which sends the
 * request, handles any resulting orders and closes the screen. Long pressing a magatama opens the
 * MagatamaSimple dialog as an added scene.
 */
using UnityEngine;
using System.Collections;
using Peltevex.Game.Drama;
using Peltevex.Game.Order;
using Peltevex.Http.Magatama;
using Peltevex.Http.Mission;

namespace Peltevex.Scenes.Magatama.Set
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private Model model_;

		private View view_;

		public void OnInit()
        {
		}

        public void OnStart()
        {
			if (view_ == null) {
                view_ = View.Create(model_.base_devil, model_.maga, model_.result_devil);
                view_.onLongPressMaga = OnLongPressMaga;

                // チュートリアル発動
                if (model_.isTutorial)
                {
                    OnTutorialStart(model_.tutorialIdx);
                }
			}
		}
        private void OnTutorialStart(int idx)
        {
            view_.OnTutorialDramaStart(idx);

            // チュートリアルの生成
            string scriptId = string.Format("{0:D3}", idx);
            // The drama reports its end and its taps back here, and each is passed on to the view
            // with the same index.
            ViewOnDrama.Create(model_.igt, scriptId, (bool is_skip) =>
            {
                OnTutorialEnd(idx);
            }, (string tag) =>
            {
                OnTutorialTap(idx, tag);
            });

        }
        private void OnTutorialTap(int idx, string tag)
        {
            view_.InvokeDramaTap(idx, tag);
        }

        private void OnTutorialEnd(int idx)
        {
            view_.OnTutorialDramaEnd(idx);
        }



        public void StartControl()
        {
            // 各Viewのコールバックの設定
            view_.onClosed = OnClose;
            view_.onOk = OnSetMaga;
        }

        public void StopControl()
        {
            // 各Viewのコールバックの削除
            view_.onClosed = null;
            view_.onOk = null;
        }

        private void OnClose()
        {
            scene_.OnNextScene ();
        }

        private void OnSetMaga()
        {
            StartCoroutine (SetProc());
        }

        /// <summary>
        /// Opens MagatamaSimple as an added scene with both flags false.
        /// </summary>
        private void OnLongPressMaga( SCMagatama maga){
            // 魔石ダイアログ
            scene_.OnAddScene("MagatamaSimple", new MagatamaSimple.Argument(maga, false, false));
        }

        /// <summary>
        /// Callbacks are cleared during the request so OK cannot start a second set; a failed set
        /// binds them again and keeps the screen open.
        /// </summary>
        private IEnumerator SetProc()
        {
            // それぞれのコールバックを一時解除
            StopControl ();

            // 通信
            yield return scene_.ConnectSet (model_.base_devil, model_.maga);

            if (!scene_.IsSet) {
                // 再度それぞれのコールバックを設定
                StartControl ();
                // 被り失敗
                yield break;
            }

            // 被り成功

            // チュートリアル中は処理スキップ
            if (!model_.isTutorial) {
                // 被りにより発生したオーダーがあるかどうか
                bool orderFinished = false;
                bool orderExec = false;

                // Orders queued by the set, if any, are shown and awaited before leaving;
                // tutorials skip this whole step.
                var orders = Game.Order.Model.Pop();
                if (null != orders) {
                    orderExec = true;
                    // オーダー設定
                    var order = Game.Order.Control.Create(orders);
                    order.onFinished = () => {
                        orderFinished = true;
                    };
                } else {
                    orderFinished = true;
                }

                while (!orderFinished) {
                    yield return null;
                }

                // オーダー発生時は再度魔石一覧取得
                if (orderExec) {
                    // After orders have run, the magatama list is fetched again before the screen
                    // closes.
                    yield return scene_.ConnectMagatama ();
                }
            }

            // 被り画面を閉じる
            scene_.OnNextScene ();
        }

		public void OnEnd()
        {
		}

		public void OnBack()
        {
			scene_.OnNextScene ();
		}

	} // Control
}
