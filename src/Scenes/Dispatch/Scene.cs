/*
 * Dispatch scene. On init it fetches the dispatch state unless a response is already held. When
 * the reply arrives it seeds the owned devil list and then the model. Every lifecycle hook returns
 * early if that request failed, because failure sends the game back to the title. Results from the
 * sort-filter, slot selection and devil detail scenes are folded into the model.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Touch;
using TALVORA.uGUI;
using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Scenes.Devil;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Dispatch.SelectDevil;
using Peltevex.Http.Dispatch;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;

namespace Peltevex.Scenes.Dispatch
{
	public class Scene : Common.Scene.Base
	{
		private Control 			control_;
		private Model 				model_;

		private readonly uint ProgressID_Connect = TALVORA.Scene.Base.calcHash("connect");

		private Connect connect_ = new Connect();

		public override void OnInitScene()
		{
			this.control_.OnInit();

			if( model_.res == null )
			{
				this.Connect();
			}
		}

		public override void OnDestroyedPrevScene()
		{

		}

		public override void OnStartScene()
		{
			if (connect_.error) {
				return;
			}
			Player.DownloadAndPlay("bgm_facility", false);

			this.control_.OnStart();
		}

		public override void OnStartControl()
		{
			if (connect_.error) {
				return;
			}
			base.enableBack = true;
			this.control_.StartControl();
		}

		public override void OnStopControl()
		{
			if (connect_.error) {
				return;
			}
			base.enableBack = false;
			this.control_.StopControl();
		}

		public override void OnEndScene()
		{
			if (connect_.error) {
				return;
			}
			this.control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			// Removes the "dispatch" UI group, which is the group LineView rows are created in.
			TALVORA.uGUI.Manager.ClearGroup("dispatch");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			if(string.IsNullOrEmpty(sceneId))
			{
				// Going back passes no result to the previous scene.
				Sys.Scene.Manager.Back(null);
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

		private void ReceiveResult(string prevSceneId, string resultSceneId, Scenes.SortFilter.Result res)
		{
			model_.SortIndex	= (Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType	= (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex	= res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, SelectDevil.Result res)
		{
			model_.Initialize(res.arg);
			// A removal stores 0, the empty-slot marker. A null info leaves the slots untouched.
			model_.Update(res.is_remove? 0 : res.uniq, res.idx, res.info);
		}

		private void ReceiveResult(string prevSceneId, string resultSceneId, Devil.Result res)
		{
			// The response travels through the devil detail scene; a value of any other type
			// becomes null.
			model_.Initialize(res.arg as DispatchResponse);
		}
			
		#endregion

		private void Connect()
		{
			// The progress entry is marked done on both paths; on success this happens after the
			// owned list and the model are set.
			addProgress(ProgressID_Connect);
			connect_.RequestDispatch(
				(DispatchResponse res, int res_code) => {
					if(res_code == 0)
					{
						Game.DevilList.Model.SetOwnDevils(res.stock, res.devil_max);
						model_.Initialize (res);
					}
					else
					{
						Common.Static.ReturnTitle();
					}
					setDoneProgress(ProgressID_Connect);
				});
		}
	}
}
