/*
 * Plays drama 001 and finishes when it ends, reporting ID 0 to the server.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Secret : Base
	{
		public static int TutorialId()
		{
			return 452;
		}

		protected override void DoInitialize()
		{
			DramaCreateWithBlur("001");
		}

		protected override void OnDramaEnd()
		{
			EndProcess();
		}

		protected override void EndProcess()
		{
			Finish();
		}
	}
}
