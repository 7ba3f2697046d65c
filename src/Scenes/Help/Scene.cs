/*
 * Help scene that forwards its lifecycle calls to Control. Back navigation is enabled only while
 * control is active. On destroy it clears the "help" UI group, and ReceiveArgument passes the
 * incoming URL to the model.
 */
using UnityEngine;
using static Peltevex.Common.SE;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Help
{
	public class Scene : Common.Scene.Base
	{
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
			TALVORA.uGUI.Manager.ClearGroup("help");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		/// <summary>
		/// An empty or null sceneId goes back; anything else changes to that scene with the given
		/// attribute.
		/// </summary>
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId)) {
				Sys.Scene.Manager.Back();
			} else {
				Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// The model must be initialized here before OnStartScene, because Control.OnStart
			// reads its tab and url.
			model_.Initialize(arg.url);
		}
	}
}
