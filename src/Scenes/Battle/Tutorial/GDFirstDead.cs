/*
 * Plays a single drama and, when it ends, finishes and reports this tutorial's ID to the server.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class GDFirstDead : Base
	{
		public static int TutorialId()
		{
			return 1115;
		}

		protected override void DoInitialize()
		{
			DramaCreateWithBlur(string.Empty);
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			Finish(true);
		}
	}
}
