/*
 * Drives the consent screen: on start it removes the main menu and opens the web view on the rule
 * URL, then wires the view's callbacks. Load completion decides whether the buttons work. Agreeing
 * stores the current consent version and goes to Benchmark or Title depending on
 * Common.Static.Benchmark; refusing goes to Logo.
 */
namespace Peltevex.Scenes.Gdpr
{
	//----
	public class Control : UnityEngine.MonoBehaviour
	{
		private			Scene						scene_;
		private			View						view;

		//========
		public Control()
		{
		}

		//----
		public void OnInit()
		{
		}

		//----
		public void OnStart()
		{
			// Stops a second OnStart from creating another view.
			if (view == null)
			{
				Peltevex.Game.MainMenu.Control.Remove();
				view = View.Create(Common.Static.GdprRuleURL);
			}
		}

		//----
		public void StartControl()
		{
			view.onClose = () => {
				scene_.OnBackScene();
			};

			view.onComplete = (bool success) => {
				view.SetEnableButtons(success);
			};

			view.onClicked = (bool value) => {
				if (value)
				{
					Common.Static.GdprVersion = Common.Static.gdprVer;
					if (!Common.Static.Benchmark)
					{
						scene_.OnNextScene("Benchmark", Sys.Scene.Attribute.NoReturnFade);
					}
					else
					{
						scene_.OnNextScene("Title", Sys.Scene.Attribute.NoReturnFade);
					}
				}
				else
				{
					scene_.OnNextScene("Logo", Sys.Scene.Attribute.NoReturnNoAnim);
				}
			};
		}

		//----
		public void StopControl()
		{
			// Only onClose is cleared; the completion and button handlers stay wired.
			view.onClose = null;
		}

		//----
		public void OnEnd()
		{
		}
	}
}
