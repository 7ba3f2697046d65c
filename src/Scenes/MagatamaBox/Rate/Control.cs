/*
 * Shows the rate page in a web view built from the model's URL, in the "rate" draw group that
 * Scene clears on destroy. Closing the web view asks the scene to go back.
 */
using UnityEngine;
using Peltevex.Game.WebView;

namespace Peltevex.Scenes.MagatamaBox.Rate
{
	//================================================================================
	/// <summary>制御クラス</summary>
	//================================================================================
	public class Control : MonoBehaviour
	{
		///////////////////////////////////////////////////////////////
		// define

		///////////////////////////////////////////////////////////////
		// variable

		/// <summary>シーンクラス参照保持</summary>
		private Scene scene_ = null;
		/// <summary>モデルクラス参照保持</summary>
		private Model model_ = null;
		/// <summary>ビュークラス参照保持</summary>
		private Peltevex.Game.WebView.View view_ = null;

		///////////////////////////////////////////////////////////////
		// property

		///////////////////////////////////////////////////////////////
		// function 

		//--------------------------------------------------
		// Public.

		//--------------------------------------------------
		// System.

		public void OnInit()
		{
		}

		public void OnStart()
		{

			if (view_ == null)
			{
				// The view is created only while the reference is null.
				view_ = Peltevex.Game.WebView.View.Create(model_.Url, "rate");
			}
		}

		//--------------------------------------------------
		// Control.

		public void StartControl()
		{
			view_.onClose = () => scene_.OnBackScene();
		}

		public void StopControl()
		{
			// Only the reference is dropped, and the web view's onClose stays assigned.
			view_ = null;
		}

		public void OnEnd()
		{
		}

	}
}
