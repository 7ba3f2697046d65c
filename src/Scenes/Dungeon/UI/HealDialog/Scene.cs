/*
 * Scene lifecycle calls are handed to the Control, and back-button handling is turned on with
 * control start and off with control stop. ReceiveArgument copies the argument's prize item and
 * close callback into the model that the Control reads when it builds the dialog.
 */
namespace Peltevex.Scenes.Dungeon.UI.HealDialog {
	/// <summary>
	/// Dialog scene added over the dungeon for the paid party heal.
	/// </summary>
	public class Scene : Common.Scene.Base {
		private Control control_;
		private Model model_;

		public override void OnInitScene() {
			this.control_.OnInit();
		}

		public override void OnStartScene() {
			this.control_.OnStart();
		}

		public override void OnStartControl() {
			base.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl() {
			base.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene() {
			this.control_.OnEnd();
		}

		public override void OnBackScene() {
			this.control_.OnBack();
		}

		/// <summary>
		/// A null or empty id pops back to the previous scene, which is how Control.OnClosed
		/// removes this dialog. Any other id changes scene with attr.
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null) {
			if (string.IsNullOrEmpty(sceneId)) {
				Sys.Scene.Manager.Back();
			} else {
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		private void ReceiveArgument(string prevSceneId, Argument arg) {
			this.model_.item = arg.item;
			this.model_.closed = arg.closed;
		}
	}
}
