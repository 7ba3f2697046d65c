/*
 * Slot-picker scene that seeds its model from the argument and forwards lifecycle hooks to the
 * control. It always returns its result, whether a devil was chosen or the player backed out.
 */
using UnityEngine;
using TALVORA.Touch;
using Peltevex.Sys.Scene;
using Peltevex.Utility;

namespace Peltevex.Scenes.Dispatch.SelectDevil
{
	public class Scene : Common.Scene.Base
	{
		private Control 			control_;
		private Model 				model_;
		private Result				result_;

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
			base.enableBack = true;
			this.control_.StartControl();			
		}

		public override void OnStopControl()
		{
			base.enableBack = false;
			this.control_.StopControl();			
		}

		public override void OnEndScene()
		{
			{
				// Saving focus into this scene's own argument lets a later ReceiveArgument restore
				// the list position.
				var arg = attr.arg as Argument;
				if (arg != null) {
					arg.focus = model_.focusIndex;
				}
			}
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("devil_list");
		}

		public override void OnBackScene()
		{
			// Backing out still returns the response. If Set was never called, info stays null,
			// and the dispatch model then leaves its slots unchanged.
			result_.arg = model_.res;
			Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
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

		#region Receive
		private void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.Initialize(arg.idx, arg.selected, arg.info, arg.arg);
			model_.focusIndex = arg.focus;
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res)
		{
			// Sort-filter results replace the sort and filter settings and re-sort the list.
			model_.SortIndex	= (Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType	= (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex	= res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}
		#endregion
	}
}
