/*
 * Runs the lifecycle of a devil selection list and hands each scene hook to a Control, while a
 * Model holds the list state. Arguments received on entry seed the Model's party, selection,
 * tutorial devil and focus. Results returned from a sort-and-filter scene are applied to the same
 * Model. On end, the current focus is written back into the argument object, and going back
 * returns the Result.
 */
using TALVORA.uGUI;
using System;
using Peltevex.Common.Scene;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes
{
	namespace DevilSelect
	{
		public class Scene : Peltevex.Common.Scene.Base
		{
			private Control control_;
			private Model model_;
			private Result result_;

			public Scene()
			{
			}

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
				// Back navigation is on only while controls are active, and OnStopControl turns it
				// off again.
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
				// The as cast means a missing argument, or one of another type, skips the write.
				// Otherwise the focus index is stored on the same object the scene was entered
				// with.
				Argument argument = attr.arg as Argument;
				if (argument != null)
				{
					argument.focus = model_.focusIndex;
				}
				control_.OnEnd();
			}

			protected override void OnOverrideDestroyScene()
			{
				control_.OnOverrideDestroy();
				// Removes the party background and clears the devil_list UI group after the
				// control's own teardown.
				Peltevex.Game.Party.BG.Remove();
				TALVORA.uGUI.Manager.ClearGroup("devil_list");
			}

			public override void OnBackScene()
			{
				Peltevex.Sys.Scene.Manager.Back(result_, null);
			}

			public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
			{
				if (string.IsNullOrEmpty(sceneId))
				{
					Peltevex.Sys.Scene.Manager.Back(result_, null);
				}
				else
				{
					Peltevex.Sys.Scene.Manager.Change(sceneId, attr, null);
				}
			}

			public void OnAddScene(string sceneId, object arg = null)
			{
				Peltevex.Sys.Scene.Manager.Add(sceneId, arg, null);
			}

			private void ReceiveArgument(string prevSceneId, Argument arg)
			{
				model_.Initialize(arg.party, arg.idx, arg.selected);
				model_.Desc = arg.msg;
				model_.igt = arg.igt;
				model_.tutorialPartyDevil = arg.tutorialPartyDevil;
				model_.focusIndex = arg.focus;
				model_.IsVisibleMenu = arg.isVisibleMenu;
				// Moving the tutorial devil to the top runs last, after Initialize has built the
				// list from the party.
				model_.SortTop(arg.tutorialPartyDevil);
			}

			private void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
			{
				// Sort and filter arrive as plain numbers and are cast to the devil list enums,
				// and only filterIndex1 is used. SortAndFilter runs after SetOrder so the list
				// reflects all four values.
				model_.SortIndex = (Peltevex.Game.DevilList.Model.Sort)res.sortIndex;
				model_.FilterType = (Peltevex.Game.DevilList.Model.Filter)res.filterType;
				model_.FilterIndex = res.filterIndex1;
				model_.SetOrder(res.ascend);
				model_.SortAndFilter();
			}
		}
	}
}
