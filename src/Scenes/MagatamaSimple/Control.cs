/*
 * Creates the detail View once from Model data, and ties the view's close to returning from the
 * scene only while control is active. OnBack closes the view.
 */
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Magatama;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.MagatamaSimple
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;

		private View view_;

		public void OnInit()
		{}

		public void OnStart()
		{
			if(this.view_ == null)
			{
				this.view_ = View.Create(model_.mgtm, model_.isSell, model_.isDefaultSell);
			}
		}

		public void StartControl()
		{
			// Closing while control is active returns to the previous scene; StopControl removes
			// this.
			view_.onClosed = () =>
			{
				this.scene_.OnNextScene(null);
			};
		}

		public void StopControl()
		{
			view_.onClosed = null;
		}

		public void OnEnd()
		{}

		//============================================================
		// Methods
		public void OnBack()
		{
			view_.Close();
		}
	}
}
