/*
 * Shared one-drama flow for five analyze subclasses that only add a TutorialId. Ending clears the
 * other-analyze tag, finishes with the ID sent, and then runs FinishAction.
 */
using static Peltevex.Scenes.Battle.BattleCommon;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class OtherAnalyze : Base
	{
		public System.Action FinishAction { get; set; }

		protected override void DoInitialize()
		{
			UIView.SetDevilAnalyzeTutorialOtherTag(false, "001");
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			UIView.SetDevilAnalyzeTutorialOtherTag(true, string.Empty);
			Finish(true);
			if (FinishAction != null)
			{
				FinishAction();
			}
		}

		/// <summary>
		/// True when the Manager exists and holds any of the five subclasses.
		/// </summary>
		public static bool IsExists()
		{
			Manager instance = Singleton<Manager>.Instance;
			if (instance == null)
			{
				return false;
			}
			if (!instance.IsExist<OtherAnalyzeAVoid>() && !instance.IsExist<OtherAnalyzeDrain>() && !instance.IsExist<OtherAnalyzeRepel>() && !instance.IsExist<OtherAnalyzeMiss>() && !instance.IsExist<OtherAnalyzePhysInvalid>())
			{
				return false;
			}
			return true;
		}
	}
}
