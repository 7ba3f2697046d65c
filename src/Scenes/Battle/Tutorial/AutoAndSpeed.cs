/*
 * Plays dramas 001 to 003 in sequence while tagging the auto and speed buttons. Taps on two drama
 * targets are forwarded to the speed button, and the saved battle speed is restored afterwards.
 */
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Common;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class AutoAndSpeed : Base
	{
		public static int TutorialId()
		{
			return 405;
		}

		protected override void DoInitialize()
		{
			DramaCreateWithBlur("001");
			UIView.SetAutoBattleTutorialATag();
			// Stays true for the whole tutorial and is cleared again in EndProcess.
			Control.IsTutorialAuto = true;
		}

		protected override void OnDramaTap(string tag)
		{
			// Sub buttons are switched on only around the onClickSpeed call, so the speed change
			// goes through, and then switched off again.
			System.Action action = delegate
			{
				GameManager instance = Singleton<GameManager>.Instance;
				instance.IsEnableSubButton = true;
				Control.onClickSpeed();
				instance.IsEnableSubButton = false;
			};
			switch (tag)
			{
			case "tutorial_tgt_node_0":
				action();
				break;
			case "tutorial_tgt_node_1":
				action();
				break;
			}
		}

		protected override void OnDramaEnd()
		{
			switch (base.Suffix)
			{
			case "001":
				UIView.SetAutoBattleTutorialATag();
				UIView.ClearAutoBattleTutorialATag();
				UIView.SetAutoBattleTutorialBTag();
				DramaCreateWithBlur("002");
				break;
			case "002":
				UIView.ClearAutoBattleTutorialATag();
				DramaCreateWithBlur("003");
				break;
			case "003":
				EndProcess();
				break;
			}
		}

		protected override void EndProcess()
		{
			Finish();
			Control.IsTutorialAuto = false;
			// Speed changes made during the tutorial are replaced: the saved BattleSpeed
			// preference, default 0, is cast to GameSpeed and applied.
			int prefInt = Static.getPrefInt(Static.PrefKey.BattleSpeed, 0);
			UIView.ChangeSpeed((Const.GameSpeed)prefInt);
		}
	}
}
