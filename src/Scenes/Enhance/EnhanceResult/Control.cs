/*
 * Drives the result screen. On start it removes the main menu and creates the result view and info
 * bar once. For a tutorial run it also opens drama "004". The view's close handling is attached
 * only between StartControl and StopControl.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Enhance;

namespace Peltevex.Scenes.Enhance.EnhanceResult
{
    public class Control : MonoBehaviour
    {
		private Scene scene_;
		private View view_;


        public void OnInit()
        {
        }

        public void OnStart()
        {
			Game.MainMenu.Control.Remove();
            if (view_ == null)
			{
                view_ = View.Create(scene_.argument.prevDevil, scene_.argument.resultDevil, scene_.argument.greatSuccess); 
				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("enhance_result_msg"), "enhance_result");
			}

			if (scene_.argument.isTutorial)
			{
				int idx = 0;
		        // Whether the drama was skipped or not, its end calls OnTutorialEnd. That calls
		        // InGameTutorialEnd with 302 and then moves to Facility.
		        Game.Drama.ViewOnDrama.Create(scene_.argument.igt, "004", (bool is_skip) => OnTutorialEnd(idx));
			}
        }

		private void OnClickClose()
		{
			scene_.OnEnhanceNextScene();	
		}

        public void StartControl()
        {
			view_.onClickClose = OnClickClose;
        }


        public void StopControl()
        {
			view_.onClickClose = null;
        }

        public void OnEnd()
        {
        }




		private void OnTutorialEnd(int idx)
		{
			Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(302, false, () =>
			{
				scene_.OnNextSceneTutorial();
			});
		}
    }
}
