/*
 * Runs the character stage list scene: it forwards lifecycle hooks to Control, clears the
 * "chara_quest_list" UI group on destroy and forwards scene changes to the Manager.
 * ReceiveArgument hands the dungeon and Map argument to the Model.
 */
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Map.CharaQuestList
{
	public class Scene : Common.Scene.Base
	{
		private Control control_;
		private Model model_;

		public override void OnInitScene()
		{
			this.control_.OnInit();
		}

		public override void OnStartScene()
		{
			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("chara_quest_list");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		//============================================================
		// 他のシーンへ
		// シーン開始呼び出し
		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				// Unlike the magatama scenes, it returns without a result object.
				Manager.Back();
			}
			else
			{
				Manager.Change(sceneId, attr: attr);
			}
		}

		// シーン開始呼び出し
		public void OnAddScene(string sceneId, object arg = null)
		{
			Manager.Add(sceneId, arg);
		}

		//============================================================
		// 前シーンからの引数受け取りメソッド

		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			this.model_.Initialize(arg.dungeon , arg.argArea);
		}
	}
}
