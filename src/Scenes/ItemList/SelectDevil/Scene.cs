/*
 * Hosts devil selection and passes lifecycle calls to Control. ReceiveArgument loads the model
 * from the Argument and copies list_focus into result_, so each return to the item list reports
 * it. OnEndScene writes the model's focus back into the Argument held in attr. The soul use
 * request calls back only on a non-null response. ReceiveResult applies the SortFilter choices and
 * reruns SortAndFilter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Sys;
using Peltevex.Common;
using Peltevex.Http.Item;
using PlayerInfo = Peltevex.Game.PlayerInfo;
using DevilList = Peltevex.Game.DevilList;
namespace Peltevex.Scenes.ItemList.SelectDevil
{
	public class Scene : Common.Scene.Base
	{
		Control control_;
		Model model_;
		Result result_;
		Connect connect_ = new Connect();

		public Scene() { }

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
            // attr.arg as Argument gives null when the scene was opened without one, and the write
            // is then skipped.
            Argument arg = attr.arg as Argument;
            if(arg != null)
            {
				arg.focus = model_.focusIndex;
            }
            
            control_.OnEnd();
        }

		protected override void OnOverrideDestroyScene()
		{
            Game.Party.BG.Remove();
           TALVORA.uGUI.Manager.ClearGroup("devil_list");
		}

		/// <summary>
		/// Always goes back with result_, so backing out and finishing report the same list_focus.
		/// </summary>
		public override void OnBackScene()
		{
            Peltevex.Sys.Scene.Manager.Back(result_);
		}

		public void OnNextScene(string sceneId = null, Peltevex.Sys.Scene.Attribute attr = null)
		{
			if (string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		public void ConnectDevilSoulUse(long uniq_id, int num, Action<int> callback)
		{
			connect_.RequestDevilSoulUse(uniq_id, num, _res =>
			{
				if (_res != null)
				{
					callback(num);
					//control側でシーンを削除する
				}
			});
		}

		#region ReceiveResult

		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			model_.Initialize(arg.devils, "DevilList");
            model_.max_num = arg.max_num;
            model_.Desc = arg.msg;
            model_.focusIndex = arg.focus;
            result_.list_focus = arg.list_focus;
		}
		/// <summary>
		/// The setters run first, then SortAndFilter rebuilds the list with the new settings.
		/// </summary>
		void ReceiveResult(string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res)
		{
			model_.SortIndex = (DevilList.Model.Sort)res.sortIndex;
			model_.FilterType = (DevilList.Model.Filter)res.filterType;
            model_.FilterIndex = res.filterIndex1;

            model_.SetOrder(res.ascend);
            model_.SortAndFilter();
		}
		#endregion
	}
}
