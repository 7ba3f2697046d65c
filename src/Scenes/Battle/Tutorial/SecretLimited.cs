/*
 * Plays a single drama 001 and finishes when it ends, sending ID 0 to the server.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class SecretLimited : Base
	{
		public static int TutorialId()
		{
			return 480;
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
