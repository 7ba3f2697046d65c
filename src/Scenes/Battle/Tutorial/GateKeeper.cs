/*
 * Plays drama 001, then finishes and sends its ID; the end callback it passes to Finish does
 * nothing.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class GateKeeper : Base
	{
		public static int TutorialId()
		{
			return 1108;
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
			Finish(true, delegate
			{
			});
		}
	}
}
