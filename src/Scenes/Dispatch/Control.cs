/*
 * Drives the dispatch screen. On start it builds the slot view from the model once and adds an
 * info bar, and in the dispatch tutorial it plays the drama. StartControl wires the view's events
 * to handlers that open devil detail, slot selection, item or upgrade screens, or claim rewards.
 * StopControl unhooks them and closes the info bar, so input is off while a request or the
 * tutorial runs. Reward claiming is a coroutine that polls for the server reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Touch;
using Peltevex.Utility;
using Peltevex.Sys.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound.SE;
using Peltevex.Game;
using Peltevex.Http.Prize;
using Peltevex.Http.Party;
using Peltevex.Http.Dispatch;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Common.UI;
using Peltevex.Scenes.ItemSimple;
using Peltevex.Game.Party;
using Peltevex.Game.Devil;
using Peltevex.Game.Prize;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Facility;

namespace Peltevex.Scenes.Dispatch
{
	public class Control : MonoBehaviour
	{
		private enum State
		{
			None,
			Init,
			TutorialInit,
			Redraw,
			RedrawWait,
			Wait,
			Look,
		}

		private Scene scene_;
		private Model model_;
		private View view_;

		private Peltevex.Game.InfoBarView info_bar;

		public void OnInit()
		{

		}

		public void OnStart()
		{
			Game.MainMenu.Control.Remove();

			if (view_ == null)
			{
				// During the tutorial the list is reset to descending Order sort with filter index
				// 0, replacing any saved settings.
				if (model_.isTutorial)
				{
					this.model_.SetOrder(false);
					this.model_.SortIndex = Game.DevilList.Model.Sort.Order;
					this.model_.FilterIndex = 0;
				}

				this.model_.SortAndFilter();

				this.view_ = View.Create(model_);
				view_.ScreenInfoUpdate();

				info_bar = Peltevex.Game.InfoBarView.Create(
					TALVORA.Text.Manager.GetText("dispatch_info"), this.view_.transform);
			}

			if (model_.isTutorial) 
			{
				view_.OnTutorialDramaStart();
				// 307 matches the tutorial id the model checks; OnTutorialEnd runs when the drama
				// finishes or is skipped.
				Game.Tutorial.Utility.Play(model_.igt, 307, "001", this.OnTutorialEnd, null, null, false, TALVORA.uGUI.Layer.Overlay, false);
			}
		}

		public void Reset()
		{
			view_.Reset();
		}

		public void StartControl()
		{
			this.view_.onClickBack = delegate () { this.scene_.OnBackScene(); };
			this.view_.onLongPressDevil = this.OnLongPressDevil;
			this.view_.onSelectDevil = this.OnSelectDevil;
			this.view_.onClickReceive = this.OnReceive;
			this.view_.onClickUpgrade = this.OnClickUpgrade;
			this.view_.onItem = (prize) => {
				Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize, false));
			};
		}

		public void StopControl()
		{
			this.view_.onClickBack = null;
			this.view_.onLongPressDevil = null;
			this.view_.onSelectDevil = null;
			this.view_.onClickReceive = null;
			this.view_.onClickUpgrade = null;
			this.view_.onItem = null;

			if (info_bar != null)
			{
				info_bar.Close();
				info_bar = null;
			}
		}

		public void OnEnd()
		{

		}

		/// <summary>
		/// Empty slots hold 0 and are dropped, so the detail screen gets only the ids of dispatched
		/// devils, together with the full response.
		/// </summary>
		private void OnLongPressDevil(SCDevil devil)
		{
			var attr = Sys.Scene.Attribute.Backable;
			var fixs = new List<long>();
			foreach (var d in this.model_.DispatchUniqIds) {
				if (d == 0) {
					continue;
				}
				fixs.Add (d);
			}
			attr.arg = new Devil.Argument(devil.uniq, fixs.ToArray(), -1, true, null, false, this.model_.res, false);
			this.scene_.OnNextScene("Devil", attr);
		}

		private void OnTutorialEnd(bool isSkip)
		{
			view_.OnTutorialDramaEnd();
			model_.TutorialClear ();
			// Input stays off until the server records the tutorial end; success restores it, and
			// failure returns to the title screen.
			StopControl ();
			TutorialDramaConnect.InGameTutorialEnd (
				307, isSkip,
				() => {
					StartControl ();
				}, (_) => {
					Common.Static.ReturnTitle();
				});
		}

		private void OnSelectDevil(int idx)
		{
			var attr = Sys.Scene.Attribute.Backable;
			// The selection scene gets the current slot ids, the tapped slot index, the task info
			// and the response.
			attr.arg = new SelectDevil.Argument(model_.DispatchUniqIds, idx, model_.DispatchInfo, model_.res);
			this.scene_.OnNextScene("Dispatch.SelectDevil", attr);
		}

		private void OnReceive()
		{
			StopControl();
			StartCoroutine(RewardReceive());
		}

		/// <summary>
		/// Polls the done flag once per frame until the reward reply arrives. Input is restored
		/// before the error check, so it comes back whatever the outcome. Only on success does it
		/// show the reward dialog and refresh tasks from the new info, which the model setter also
		/// pushes to the completion notification.
		/// </summary>
		private IEnumerator RewardReceive()
		{
			bool error = false;
			bool done = false;
			Connect conn = new Connect ();
			SCPrizeText[] reward = null;
			conn.RequestDispatchReward (
				(DispatchRewardResponse res, int res_code) => {
					if (res_code == 0) {
						reward = res.item;
						this.model_.DispatchInfo = res.info;
					} else {
						error = true;
					}
					done = true;
				});

			while (!done) {
				yield return false;
			}
			StartControl();

			if (error) {
				yield break;
			}

			Game.Prize.Dialog.Create (
				reward,
				"dispatch",
				TALVORA.Text.Manager.GetText("dispatch_task_reward")
			);
			view_.TaskRefresh (model_.DispatchInfo);
		}

		private void OnClickUpgrade()
		{
            Peltevex.Game.Upgrade.Control control = new Peltevex.Game.Upgrade.Control
            (
                this.model_.Facility
            );
            control.onUpgrade = delegate(SCFacility ugFac) {
                this.view_.SetUpgradeBadge(ugFac);
            };
            // Only a close after an actual upgrade re-enters the dispatch scene, with no return
            // entry; a plain close changes nothing.
            control.onClose = delegate(bool upgraded) {
                if (upgraded) {
                    this.scene_.OnNextScene("Dispatch", Sys.Scene.Attribute.NoReturn);
                }
            };

		}
	}
}
