/*
 * Scene for the usage ranking. It forwards lifecycle hooks to Control, sets enableBack true or
 * false around the control phase, and routes navigation through the scene manager. Arguments are
 * split between Model and Result. Result is the payload handed back whenever the scene returns,
 * whether through the back hook or through OnNextScene with no id. Destroying the scene removes
 * the party background and clears the "devil_use_ranking" UI group.
 */
using System;
using System.Collections.Generic;

using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class Scene : Base
			{
				private Control control_;

				/// <summary>
				/// 受取データ
				/// </summary>
				private Model model_;

				/// <summary>
				/// 受取データ
				/// </summary>
				private Result result_;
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
					control_.OnEnd();
				}

				protected override void OnOverrideDestroyScene()
				{
					// Pairs with Game.Party.BG.Create in Control.OnStart. The group name matches
					// the one View and ItemView are created under.
					Game.Party.BG.Remove();
					TALVORA.uGUI.Manager.ClearGroup("devil_use_ranking");
				}

				public override void OnBackScene()
				{
					Manager.Back(result_);
				}

				/// <summary>
				/// 指定のシーンへ移行する
				/// </summary>
				/// <param name="sceneId"></param>
				/// <param name="attr"></param>
				public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
				{
					if (String.IsNullOrEmpty(sceneId))
					{
						Manager.Back(result_);
					}
					else
					{
						Manager.Change(sceneId, attr);
					}
				}
				
				/// <summary>
				/// Control uses this for a long press, passing a DevilSimple argument.
				/// </summary>
				public void OnAddScene(string sceneId, System.Object arg = null)
				{
					Manager.Add(sceneId, arg);
				}
				

				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				private void ReceiveArgument(string prevSceneId, Argument arg)
				{
					model_.Initialize(arg.useDevils);
					// The scene doesn't read the attribute itself; it is stored only to travel
					// back in Result.
					result_.attr = arg.attr;
				}
			}
		}
	}
}
