/*
 * Turns the arena tutorial UI off, plays one blurred drama, then turns the UI back on and
 * finishes, reporting ID 0 to the server.
 */
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Arena : Base
	{
		public static int TutorialId()
		{
			return 461;
		}

		protected override void DoInitialize()
		{
			UIView.SetTutorialArena(false);
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			UIView.SetTutorialArena(true);
			Finish();
		}
	}
}
