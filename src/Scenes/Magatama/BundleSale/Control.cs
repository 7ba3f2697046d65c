/*
 * Drives the bundle sale confirmation: OnStart builds the sell view once from the model,
 * StartControl and StopControl attach and detach its OK and close handlers, and OK runs the sale
 * through the scene.
 */
using UnityEngine;
using System.Collections;

namespace Peltevex.Scenes.Magatama.BundleSale
{
	/// <summary>
	/// Shows the sell confirmation with a per-rarity breakdown and runs the sale.
	/// </summary>
	public class Control : MonoBehaviour
	{
		private Scene scene_;

		private Model model_;

		private Sell.View view_;

		public void OnInit()
		{
		}

		public void OnStart()
		{
			if (view_ == null) {
				view_ = Sell.View.Create(model_.mgtms, model_.price, model_.sell_bonus_rate, model_.rarityDict);
			}
		}

		public void StartControl()
		{
			view_.onClosed = OnBack;
			view_.onOk = OnSell;
		}

		public void StopControl()
		{
			view_.onClosed = null;
			view_.onOk = null;
		}

		public void OnEnd()
		{
		}

		public void OnBack()
		{
			scene_.OnNextScene();
		}

		private void OnSell()
		{
			StartCoroutine(SellProc());
		}

		private IEnumerator SellProc()
		{
			// Handlers are detached first, so OK cannot start a second sale while the request is
			// pending.
			StopControl();

			yield return scene_.ConnectSell();

			// 失敗時は画面に留まる
			if (!scene_.IsSold) {
				StartControl();
				yield break;
			}

			scene_.OnNextScene();
		}
	}
}
