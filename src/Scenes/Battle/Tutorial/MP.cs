/*
 * Pauses the game at once, then waits for EventCommandViewInitShow to hide the MP tutorial UI and
 * play drama 001. The end of that drama restores the UI and finishes.
 */
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class MP : Base
	{
		public static int TutorialId()
		{
			return 416;
		}

		protected override void DoInitialize()
		{
			StartProcess();
			Singleton<EventManager>.Instance.AddListener<EventCommandViewInitShow>(this, delegate
			{
				UIView.SetTutorialMP(false);
				DramaCreateWithBlur("001");
			});
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			UIView.SetTutorialMP(true);
			Finish();
		}
	}
}
