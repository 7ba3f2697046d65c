/*
 * Chart scene wrapper: it forwards lifecycle calls to Control, enables the back key only while in
 * control, and clears the "fusion_double_chart" UI group on destroy. ReceiveArgument copies the
 * argument's fusion manager into the model, where Control reads its chart.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class Scene : Common.Scene.Base
	{
		public Argument argument;

		Control control_;
		Model model_;
		//descriptions
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		public override void OnStartScene()
		{
			control_.OnStart();
		}
		//controll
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
		//destruct
		public override void OnEndScene()
		{
			control_.OnEnd();
		}

		protected override void OnOverrideDestroyScene()
		{
			TALVORA.uGUI.Manager.ClearGroup("fusion_double_chart");
		}

		public override void OnBackScene()
		{
			base.OnBackScene();
		}

		protected override void ReceiveArgument(string prevSceneId, object arg)
		{
			model_.FusionManager = ((Argument)arg).fusionMng;
		}
	}
}
