/*
 * Connects the sell view to the scene. OnStart creates the view once from Model data, StartControl
 * and StopControl bind and clear its close and OK callbacks, and OK runs SellProc.
 */
using UnityEngine;
using System.Collections;

namespace Peltevex.Scenes.Magatama.Sell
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
                view_ = View.Create(model_.maga, model_.price, model_.sell_bonus_rate, model_.rarityDict);
			}
		}

        public void StartControl()
        {
            // 各Viewのコールバックの設定
            view_.onClosed = OnClose;
            view_.onOk = OnSellMaga;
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

        private void OnSellMaga()
        {
            StartCoroutine (SellProc());
        }

        /// <summary>
        /// Callbacks stay cleared while the request runs, so a second OK tap cannot start another
        /// sale; on failure they are bound again and the screen stays, and on success the scene
        /// goes back.
        /// </summary>
        private IEnumerator SellProc()
        {
            // それぞれのコールバックを一時解除
            StopControl ();

            // 通信
            yield return scene_.ConnectSell (model_.maga);

            if (!scene_.IsSold) {
                // 再度それぞれのコールバックを設定
                StartControl ();

                // 売却失敗
                yield break;
            }

            // 売却成功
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
