using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Utility.MVC;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// Scene.
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		private Control control_;
		private Model model_;
		private Result result_;

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void OnInitScene()
		{
			control_.OnInit ();
		}

		/// <summary>
		/// OnStartScene.
		/// </summary>
		public override void OnStartScene()
		{
			control_.OnStart ();
		}

		/// <summary>
		/// StartControl.
		/// </summary>
		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl ();
		}

		/// <summary>
		/// OnStopControl.
		/// </summary>
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl ();
		}

		/// <summary>
		/// OnEndScene.
		/// </summary>
		public override void OnEndScene()
		{
			control_.OnEnd ();
		}

		/// <summary>
		/// Ons the override destroy scene.
		/// </summary>
		protected override void OnOverrideDestroyScene()
		{
			// Clears the "drop_item" group that the drop view was registered in.
			TALVORA.uGUI.Manager.ClearGroup ("drop_item");
		}

		/// <summary>
		/// OnBackScene.
		/// </summary>
		public override void OnBackScene()
		{
			Sys.Scene.Manager.Back (result_);
		}

		/// <summary>
		/// シーンの変更.
		/// デスト時にprogressが残っていてはならないので、シーン遷移はここで行う
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// An empty sceneId returns to the previous scene and passes result_ back.
			if (string.IsNullOrEmpty (sceneId)) {
				Sys.Scene.Manager.Back (result_);
			} else {
				Sys.Scene.Manager.Change (sceneId, attr);
			}
		}

		/// <summary>
		/// シーン追加呼び出し
		/// </summary>
		public void OnAddScene(string sceneId, object arg = null)
		{
			Sys.Scene.Manager.Add (sceneId, arg);
		}

		#region internal methods
		/// <summary>
		/// ReceiveArgument.
		/// </summary>
		/// <param name="prevSceneId">Previous scene identifier.</param>
		/// <param name="arg">Argument.</param>
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// The argument must not be null; its drop table is stored as given.
			model_.Initialize (arg.drop);
		}
		#endregion	// internal methods
	}
}
