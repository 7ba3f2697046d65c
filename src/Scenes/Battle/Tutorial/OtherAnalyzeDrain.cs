/*
 * Reuses OtherAnalyze's one-drama flow and adds only its own tutorial ID.
 */
namespace Peltevex.Scenes.Battle.Tutorial
{
	public class OtherAnalyzeDrain : OtherAnalyze
	{
		public static int TutorialId()
		{
			return 902;
		}
	}
}
