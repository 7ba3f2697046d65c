/*
 * Two-part analyze tutorial: drama 001 runs at start and then hands control to DramaAEndAction. An
 * outside caller invokes Next to play drama 002, and the end of 002 finishes the tutorial.
 */
using System;
using UnityEngine;
using Peltevex.Game.Tutorial;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class DevilAnalyze : Base
	{
		public System.Action DramaAEndAction { get; set; }

		public static int TutorialId()
		{
			return 404;
		}

		/// <summary>
		/// True while the model still holds tutorial data for this ID.
		/// </summary>
		public static bool IsNotPlayed(Model model)
		{
			if (model.FindIngameTutorialData(TutorialId()) == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Floors the value at 1 - HP: with HP 50 the floor is -49, so -80 becomes -49, while -20
		/// and any positive value pass through unchanged.
		/// </summary>
		public override float IsDmgAdj(float damage, ModelDevil target)
		{
			int num = (target.HP - 1) * -1;
			return Mathf.Max(damage, num);
		}

		protected override void DoInitialize()
		{
			UIView.SetDevilAnalyzeTutorialTag(false, "001");
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			switch (base.Suffix)
			{
			case "001":
				if (DramaAEndAction != null)
				{
					DramaAEndAction();
				}
				break;
			case "002":
				EndProcess();
				break;
			}
		}

		protected override void EndProcess()
		{
			UIView.SetDevilAnalyzeTutorialTag(true, string.Empty);
			Finish();
		}

		public void Next()
		{
			UIView.SetDevilAnalyzeTutorialTag(false, "002");
			DramaCreateWithBlur("002");
		}
	}
}
