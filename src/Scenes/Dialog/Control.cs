/*
 * Shows a modal dialog built from the scene's model and reports which button closed it. The view
 * is created only once, on the first start. Every close goes through OnClosed, including back,
 * which closes with index -1. OnClosed records the index in the result, leaves the scene, and then
 * calls the model's callback.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.Touch;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Http;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Dialog
{
	public class Control : MonoBehaviour
	{
		private enum State
		{
			None,
			Init,
			Wait,
			Term,
		}

		private Scene scene_;
		private Model model_;
		private Result result_;
		private Common.UI.Dialog.View view_;

		public void OnInit()
		{

		}

		public void OnStart()
		{
			if (view_ == null)
			{
				view_ = Common.UI.Dialog.View.Create(model_.title, model_.msg, this.OnClosed, model_.size, Layer.System, model_.buttons);
			}
		}

		public void StartControl()
		{

		}

		public void StopControl()
		{
			
		}

		public void OnEnd()
		{

		}

		public void OnBack()
		{
			this.view_.Close(-1);
		}

		public void OnOverrideDestroy()
		{

		}

		public void Close(int idx = -1)
		{
			this.view_.Close(idx);
		}

		private void OnClosed(int idx)
		{
			this.result_.buttonClickedIndex = idx;
			this.scene_.OnNextScene(null);
			if (model_.closed != null)
			{
				model_.closed(idx);
			}
		}
	}
}
