/*
 * Forwards scene lifecycle calls to Control and sets enableBack on while control is active. A back
 * request does not leave the scene directly; it asks Control to close the popup. The scene is left
 * only when the view reports onClosed, and it goes back without passing a result.
 */
using System;
using UnityEngine;

using Peltevex.Common.Scene;

namespace Peltevex.Scenes.ItemSimple {
	public class Scene : Base {

		private Control control_ = null;
		private Model model_ = null;

		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}
		
		public override void OnStartControl()
		{
			enableBack = true;
			control_.StartControl();
		}
		
		public override void OnStopControl()
		{
			enableBack = false;
			control_.StopControl();
		}
		
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Clears the "item_simple" group the view is created in.
			TALVORA.uGUI.Manager.ClearGroup ("item_simple");
		}

		public override void OnBackScene()
		{
			// Close only plays the close sound and the out animation; Manager.Back runs later,
			// from the view's onClosed handler.
			control_.OnBack ();
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty (sceneId)) {
				Peltevex.Sys.Scene.Manager.Back (null);
			} else {
				Peltevex.Sys.Scene.Manager.Change (sceneId, attr);
			}
		}

		#region Receive Arguments
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.prize = arg.prize;
			this.model_.is_write_free = arg.is_write_free;
		}
		#endregion
	}
}
