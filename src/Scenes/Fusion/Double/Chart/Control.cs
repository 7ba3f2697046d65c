/*
 * Shows the fusion chart. On the first start, OnStart builds the chart view, info text and back
 * button; on later starts it re-enables and restarts the view. StartControl binds the back button
 * to leaving the scene. StopControl unbinds it and also ends and hides the view, which stays
 * hidden until the next OnStart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Peltevex.Scenes.DevilList;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class Control : MonoBehaviour
	{
		Scene scene_;
		Model model_;

		View view_;

		Common.UI.ButtonBack btnBack_;
		//descriptions
		public void OnInit()
		{
		}

		public void OnStart()
		{
			Game.MainMenu.Control.Remove();

			if (view_ == null)
			{
				view_ = View.Create(model_.FusionManager.Chart);
				Common.UI.InfoView.Create(
								TALVORA.Text.Manager.GetText("fusion_double_chart_msg"),
								"fusion_double_chart"
								);
				btnBack_ = Common.UI.ButtonBack.Create(
															view_.transform
															);
			}
			else
			{
				view_.GetComponent<Canvas>().enabled = true;
				view_.Restart();
			}
		}
		//controll
		public void StartControl()
		{
			btnBack_.onClick = ()=>
			{
				scene_.OnBackScene();
			};
		}

		public void StopControl()
		{
			btnBack_.onClick = null;

			view_.End();
			view_.GetComponent<Canvas>().enabled = false;
		}

		public void OnEnd()
		{
		}
	}
}
