/*
 * Scene shell for the sale confirmation. Lifecycle calls go to the Control, and back input is
 * allowed only while control runs. The received Argument is kept for the Control to read, and Back
 * returns result_ to the previous scene.
 */
using Peltevex.Common;

namespace Peltevex.Scenes.DevilSale.Confirm {
	public class Scene : Common.Scene.Base {
        public Argument argument;
        private Control control_ = null;
        private Result result_ = null;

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
			TALVORA.uGUI.Manager.ClearGroup("devil_sale_confirm");
		}
		public override void OnBackScene() {
			base.OnBackScene();
		}
		/// <summary>
		/// This adds the scene on top, just like OnAddScene, rather than changing scenes.
		/// </summary>
		public void OnNextScene(string sceneId, object arg) {
			Sys.Scene.Manager.Add(sceneId, arg);
		}
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void Back() {
			Sys.Scene.Manager.Back(this.result_);
		}
        protected override void ReceiveArgument(string prevSceneId, object _arg) {
            base.ReceiveArgument(prevSceneId, _arg);
            // The explicit cast throws InvalidCastException if the previous scene passes anything
            // other than an Argument.
            this.argument = (Argument)_arg;
        }
	}
}
