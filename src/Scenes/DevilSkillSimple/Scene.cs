/*
 * Scene wrapper that forwards each lifecycle hook to Control and sets enableBack true or false
 * around the control phase. Received arguments are copied into the model. When the scene ends, the
 * caller's optional onFinish runs before Control.OnEnd. Destroying the scene clears the UI group
 * the popup was created in.
 */
using System;
using UnityEngine;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilSkillSimple
		{
			public class Scene : Common.Scene.Base
			{
				private Control control_;

				/// <summary>
				/// 受取データ
				/// </summary>
				private Model model_;

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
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
					// onFinish defaults to null in Argument, so the call is guarded.
					if (model_.onFinish != null)
					{
						model_.onFinish();
					}

					control_.OnEnd();
				}
				
				protected override void OnOverrideDestroyScene()
				{
					// This group name matches the one View.Create registers the popup under.
					TALVORA.uGUI.Manager.ClearGroup("devil_skill_simple");
				}

				public override void OnBackScene()
				{
					control_.OnBack();
				}

				/// <summary>
				/// 指定のシーンへ移行する
				/// </summary>
				/// <param name="sceneId"></param>
				/// <param name="attr"></param>
				public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
				{
					// Control's close callback calls this with no arguments, so the usual path is
					// a Back to the previous scene. A non-empty id changes to that scene instead,
					// passing attr along.
					if (String.IsNullOrEmpty(sceneId))
					{
						Sys.Scene.Manager.Back();
					}
					else
					{
						Sys.Scene.Manager.Change(sceneId, attr);
					}
				}

				public void OnCloseForce()
				{
					control_.OnCloseForce();
				}

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				private void ReceiveArgument(string prevSceneId, Argument arg)
				{
					model_.skill = arg.skill;
					model_.is_awk = arg.is_awk;
					model_.onFinish = arg.onFinish;
				}
			}
		}
	}
}
