/*
 * Hosts the opening movie scene. It stops the BGM before initializing its Control and passes the
 * lifecycle hooks through to it. The received Argument is kept public so the Control can read the
 * next scene from it. The back action does not leave the scene; it opens the skip dialog instead.
 * Destroying the scene clears the "opening" UI group that View.Create fills.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Scenes
    {
        namespace Opening
        {
			public class Scene : Common.Scene.Base
			{
				public Argument arg;
				private Control control_;

				public Scene()
				{
				}

				public override void OnInitScene()
				{
					// BGM止める
					Sys.Sound.BGM.Player.Stop(true, 0.5f);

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
				public override void OnPrepareEndScene(bool isNextAddScene)
				{
				}

				public override void OnPrepareEndSceneWait()
				{
				}

				public override void OnEndScene()
				{
					control_.OnEnd();
				}

				protected override void OnOverrideDestroyScene()
				{
					TALVORA.uGUI.Manager.ClearGroup("opening");
				}

				public override void OnBackScene()
				{
					control_.Skip();
				}

				public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
				{
					// An empty id returns to the previous scene, which is the path taken when no
					// Argument was supplied.
					if (string.IsNullOrEmpty(sceneId))
					{
						Sys.Scene.Manager.Back();
					}
					else
					{
						Sys.Scene.Manager.Change(sceneId, attr);
					}
				}

				public void OnAddScene(string sceneId, object arg)
				{
					// Pushes a scene on top of this one instead of replacing it.
					Sys.Scene.Manager.Add(sceneId, arg);
				}

				private void ReceiveArgument(string prevSceneId, Argument arg)
				{
					this.arg = arg;
				}
			}
		}
	}
}
