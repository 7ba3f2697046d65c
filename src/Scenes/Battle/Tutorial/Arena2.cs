/*
 * Turns the second arena tutorial UI off and plays one blurred drama. It then restores the UI and
 * calls Finish(true), so the server receives this tutorial's ID.
 */
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Arena2 : Base
	{
		public static int TutorialId()
		{
			return 502;
		}

		protected override void DoInitialize()
		{
			UIView.SetTutorialArena2(false);
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			UIView.SetTutorialArena2(true);
			Finish(true);
		}
	}
}
