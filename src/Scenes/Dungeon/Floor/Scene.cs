/*
 * Hosts the floor-select scene. Base lifecycle calls are forwarded to Control, and the back button
 * is enabled only while control is active. The scene takes an Argument from the previous scene and
 * sends scene changes to the scene manager.
 */
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Common.Scene;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class Scene : Base
	{
		/// <summary>
		/// シーンの名前
		/// </summary>
		public const string Name = "Dungeon.Floor"; 

		public Argument argument;
		Control control_;

		#region Override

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
			// Clears the UI group named "dungeon_floor", which View.Create uses for the main
			// floor-select UI.
			TALVORA.uGUI.Manager.ClearGroup("dungeon_floor");
		}
		public override void OnBackScene()
		{
			base.OnBackScene();
		}
		#endregion //Override
		#region InternalEvent

		/// <summary>
		/// A null or empty id goes back one scene; any other id changes to that scene with attr.
		/// </summary>
		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back();
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}
		#endregion InternalEvent
		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			base.ReceiveArgument(prevSceneId, arg);
			argument = (Argument)arg;
			// This changes the shared SCDungeon object itself, so each call with the same object
			// adds 1 again.
			++argument.dungeon.id; // 表示用にダンジョンIDを+1
		}
	}
}
