/*
 * Connects the scene framework's lifecycle hooks to the quest list controller and offers the
 * navigation calls the controller uses. Back input is accepted only between OnStartControl and
 * OnStopControl. Destroying the scene clears the park_quest UI group, which holds the list view
 * and its info panel.
 */
using System;
using UnityEngine;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Park.QuestList
{
	/// <summary>
	/// パーク:クエストリスト情報クラス
	/// </summary>
	public class Scene : Peltevex.Common.Scene.Base
	{
		Control control_;
		Model model_;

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
			TALVORA.uGUI.Manager.ClearGroup("park_quest");
		}

		public override void OnBackScene()
		{
			control_.OnBack();
		}

		Result result_;

		public void OnBack()
		{
			Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// An empty or null scene id means going back with result_ instead of changing scene.
			if (string.IsNullOrEmpty(sceneId))
			{
				Sys.Scene.Manager.Back(result_);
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

		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Tutorial data is passed as null here, and the parent park argument is kept so the
			// controller can record the chosen quest in it.
			model_.Initialize(arg.area, arg.color, arg.colorDesc, arg.colorQuest, arg.level, arg.questID, null);
            model_.argArea = arg.argArea;
        }
	}
}
