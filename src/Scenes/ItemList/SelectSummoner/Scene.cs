/*
 * Forwards scene lifecycle calls to Control and sets enableBack on while control is active.
 * ReceiveArgument fills the model with the summoners and item count and stores list_idx in
 * result_. Every return path hands result_ to Manager.Back. ConnectSummonerSkillReset turns the
 * server response into either a success callback carrying the summoner id or a failure callback.
 * ReceiveResult applies a SortFilter result and re-sorts the model. On destroy, the party
 * background and the "summoner_list" UI group are removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Game.Party;
using Peltevex.Http.Summoner;
using Peltevex.Scenes.SortFilter;
using Peltevex.Scenes.Summoner;

namespace Peltevex.Scenes.ItemList.SelectSummoner {
	public class Scene : Peltevex.Common.Scene.Base {

		private Control control_ = null;
		private Model model_ = null;
		private Result result_ = null;
		private Connect connect_ = new Connect();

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
			Peltevex.Game.Party.BG.Remove();
			// This is the same group name the confirmation dialog in Control is created with.
			TALVORA.uGUI.Manager.ClearGroup ("summoner_list");
		}

		public override void OnBackScene()
		{
			Peltevex.Sys.Scene.Manager.Back (result_);
		}
		
		public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null)
		{
			// With a null or empty id the scene goes back and passes result_; otherwise it changes
			// to the named scene with attr.
			if (string.IsNullOrEmpty (sceneId)) {
				Peltevex.Sys.Scene.Manager.Back (result_);
			} else {
				Peltevex.Sys.Scene.Manager.Change (sceneId, attr);
			}
		}
		
		public void OnAddScene(string sceneId, object arg)
		{
			Peltevex.Sys.Scene.Manager.Add (sceneId, arg);
		}

		public void ConnectSummonerSkillReset(SCSummoner summoner,
		                                     System.Action<int> callback,
		                                     System.Action connect_failure)
		{
			connect_.RequestSummonerSkillReset (
				summoner.uniq, _res =>  {
					// A non-null response counts as success and the callback gets the summoner id;
					// a null response calls connect_failure.
					if(_res != null) {
						callback(summoner.id);
					}else {
						connect_failure();
					}
				});

			
		}

		#region Receive Arguments & SortFilter Result
		private void ReceiveArgument(string prevSceneId, Argument arg) {
			this.model_.Initialize (arg.summoners);
			this.model_.item_num = arg.item_num;
			this.result_.list_idx = arg.list_idx;
		}
		
		private void ReceiveResult (string prevSceneId, string resultSceneId, Peltevex.Scenes.SortFilter.Result res) {
			// The SortFilter index is cast to the SummonerList sort enum. SetOrder runs before
			// SortExec so the sort uses the new direction.
			model_.SortIndex = (Peltevex.Scenes.SummonerList.Model.Sort)res.sortIndex;
			model_.SetOrder(res.ascend);
			model_.SortExec();
		}
		#endregion
	}
}
