/*
 * Scene shell for the skill ranking dialog. Lifecycle callbacks are forwarded to the Control, and
 * back input is enabled only while control runs. The incoming argument's skills are handed to the
 * Model, which sorts them.
 */
using Peltevex.Common;

namespace Peltevex.Scenes.DevilReview.Skill
{
	public class Scene : Common.Scene.Base
	{
        private Control control_ = null;
        private Model model_ = null;

		public override void OnInitScene() {
			control_.OnInit();
		}
		public override void OnStartScene() {
			control_.OnStart();
		}
		public override void OnStartControl() {
			this.enableBack = true;
			control_.StartControl();
		}
		public override void OnStopControl() {
			this.enableBack = false;
			control_.StopControl();
		}
		public override void OnEndScene() {
			control_.OnEnd();
		}
		protected override void OnOverrideDestroyScene()
		{
			// This is the group name that View.Create registers the dialog under, so destroying
			// the scene also removes that dialog.
			TALVORA.uGUI.Manager.ClearGroup("devil_review_skill");
		}
		public override void OnBackScene() {
			control_.OnBack();
		}
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// A null or empty id means return to the previous scene rather than change to a new
			// one.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back();
			}
			else
			{
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		
		private void ReceiveArgument(string prevSceneId, Argument arg) {
			model_.Skills = arg.skills;
		}
	}
}
