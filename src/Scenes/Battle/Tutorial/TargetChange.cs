/*
 * Tags the first two enemies as targets and plays drama 001 with the wipe camera. Taps on target
 * node 1 are forwarded to TargetTapAction, and the tutorial finishes when the drama ends.
 */
using UnityEngine;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class TargetChange : Base
	{
		public System.Action TargetTapAction { get; set; }

		public static int TutorialId()
		{
			return 408;
		}

		protected override void DoInitialize()
		{
			UIView.SetEnemyTargetTag(false, 0, base.Model.EnemyGroup.getUnitByIndex(0));
			UIView.SetEnemyTargetTag(false, 1, base.Model.EnemyGroup.getUnitByIndex(1));
			DramaCreateWithBlur("001").SetWipeCamera(View.GetViewCamera());
		}

		protected override void OnDramaTap(string tag)
		{
			switch (tag)
			{
			case "tutorial_tgt_node_1":
				// Checked for null at tap time, so the action can be assigned after the tutorial
				// starts.
				if (TargetTapAction != null)
				{
					TargetTapAction();
				}
				break;
			}
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			UIView.SetEnemyTargetTag(true, 0, base.Model.EnemyGroup[0]);
			UIView.SetEnemyTargetTag(true, 0, base.Model.EnemyGroup[1]);
			Finish();
		}
	}
}
