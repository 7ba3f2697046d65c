/*
 * Runs the magatama sell scene. Each lifecycle hook forwards to Control, ReceiveArgument fills the
 * Model, and ConnectSell sends the sale, stores the outcome in the result and shows a confirmation
 * dialog. Leaving without a scene id goes back and hands that result to the previous scene.
 */
using System.Collections;

using Peltevex.Common.Scene;
using Peltevex.Common.UI.Dialog;

using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Sell
{
	public class Scene : Base
	{
		private Control control_;

		private Model model_;

		private Result result_;

        private Connect connect_ = new Connect();

		public bool IsSold
        {
            get{
                // Reads false while no result exists, so a missing result counts as not sold.
                return result_ != null && result_.sold;
            }
        }

        public override void OnInitScene()
        {
			control_.OnInit ();
		}

        public override void OnStartScene()
        {
			control_.OnStart ();
		}

        public override void OnStartControl()
        {
			// Back is allowed only while control is active.
			enableBack = true;
			control_.StartControl ();
		}

        public override void OnStopControl()
        {
			enableBack = false;
			control_.StopControl ();
		}

        public override void OnEndScene()
        {
			control_.OnEnd ();
		}

        protected override void OnOverrideDestroyScene()
        {
			TALVORA.uGUI.Manager.ClearGroup("magatama_sell");
		}

        public override void OnBackScene()
        {
			control_.OnBack ();
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
        {
            if (string.IsNullOrEmpty (sceneId)) {
                // No scene id means returning to the caller with result_.
                Sys.Scene.Manager.Back (result_);
            } else {
                Sys.Scene.Manager.Change (sceneId, attr);
            }
		}


		#region 遷移時の受け取り処理設定
        private void ReceiveArgument(string prevSceneId, Argument arg)
        {
			model_.maga = arg.magatama;

            // 売却予定金額を算出する
            model_.price = 0;
            // The price before bonus is the sum of each prc, e.g. 100 and 250 give 350; an empty
            // array gives 0.
            foreach(var mag in arg.magatama){
                model_.price += mag.prc;
            }

			model_.sell_bonus_rate = arg.sell_bonus_rate;
            model_.rarityDict = arg.rarityDict;
		}
		#endregion 遷移時の受け取り処理設定

        public IEnumerator ConnectSell (SCMagatama[] maga)
        {
            bool req_done = false;

            //　通信
            connect_.RequestMagatamaSell (maga, (MagatamaSellResponse res, int res_code) => {
                
                // A response code of 0 means success; any other code only clears sold and leaves
                // maga and sold_price as they were.
                if (res_code == 0) {
                    result_.sold = true;
                    result_.maga = maga;
                    result_.sold_price = res.price;
                } else {
                    result_.sold = false;
                }

                req_done = true;
            });

            // Polls once per frame until the response callback has run.
            while (!req_done)
                yield return null;


            if(result_.sold){
                // 売却成功を知らせるDialog
                int rep = int.MinValue;
                var arg = new Dialog.Argument (null, TALVORA.Text.Manager.GetText("magatama_sell_result"), Size.S, (int idx) => {
                    rep = idx;
                }, Button.Ok);
                Sys.Scene.Manager.Add ("Dialog", arg);

                while (rep == int.MinValue) {
                    yield return null;
                }
            }

        }

    }
}
