/*
 * Bundle sale scene: ReceiveArgument filters the gems and totals their price and rarity counts
 * into the model, Control shows them and calls ConnectSell, and OnNextScene returns result_, whose
 * sold flag tells the caller whether the sale went through.
 */
using System.Collections;
using System.Collections.Generic;

using Peltevex.Common.Scene;
using Peltevex.Common.UI.Dialog;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.BundleSale
{
	public class Scene : Base
	{
		private Control control_;

		private Model model_;

		private Result result_;

		private Connect connect_ = new Connect();

		public bool IsSold
		{
			get { return result_ != null && result_.sold; }
		}

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}

		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}

		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// 売却画面のビューを使う
			TALVORA.uGUI.Manager.ClearGroup("magatama_sell");
		}

		public override void OnBackScene()
		{
			control_.OnBack();
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId)) {
				Sys.Scene.Manager.Back(result_);
			} else {
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// 装備中の魔石は売却できないので除く
			model_.mgtms = System.Array.FindAll(arg.mgtms, T => !T.equip);
			model_.sell_bonus_rate = arg.sell_bonus_rate;

			// 売却予定金額とレアリティ毎の個数
			model_.price = 0;
			model_.rarityDict = new SortedDictionary<int, int>();
			// Example: gems with prc 100, 200 and 300 and rarities 3, 3 and 5 give a price of 600
			// and rarityDict {3: 2, 5: 1}. A gem with no base data counts as rarity 0.
			foreach (var mag in model_.mgtms) {
				model_.price += mag.prc;

				var bd = Common.Context.FindMagatama(mag.id);
				int rarity = (bd != null) ? bd.rarity : 0;
				int num;
				// TryGetValue leaves num at 0 for a rarity not seen yet, so the first gem of that
				// rarity stores 1.
				model_.rarityDict.TryGetValue(rarity, out num);
				model_.rarityDict[rarity] = num + 1;
			}
		}

		/// <summary>
		/// Sends the sale and, on success, waits until the result dialog is dismissed.
		/// </summary>
		public IEnumerator ConnectSell()
		{
			bool req_done = false;

			connect_.RequestMagatamaSell(model_.mgtms, (MagatamaSellResponse res, int res_code) => {
				if (res_code == 0) {
					result_.sold = true;
					result_.mgtms = model_.mgtms;
					// The price comes from the response, not from the model total computed in
					// ReceiveArgument.
					result_.price = res.price;
				} else {
					result_.sold = false;
				}
				req_done = true;
			});

			while (!req_done)
				yield return null;

			if (result_.sold) {
				// int.MinValue means no button has been chosen yet; the loop below waits until the
				// dialog callback sets an index.
				int rep = int.MinValue;
				var arg = new Dialog.Argument(null, TALVORA.Text.Manager.GetText("magatama_sell_result"), Size.S, (int idx) => {
					rep = idx;
				}, Button.Ok);
				Sys.Scene.Manager.Add("Dialog", arg);

				while (rep == int.MinValue) {
					yield return null;
				}
			}
		}
	}
}
