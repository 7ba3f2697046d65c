/*
 * Value handed back to the previous scene. Scene fills only devil, so the readonly tutorial fields
 * keep their defaults.
 */
namespace Peltevex.Scenes.SkillPoint.SkillPointResult
{
	public class Result
	{
		public readonly Tutorial tutorialClear;
		public readonly string tutorialPrefix;

		public Http.Devil.SCDevil devil = null;

		public enum Tutorial
		{
			SkillPoint,
			Learn,
		}
			
		public Result() {}
		public Result(Tutorial t)
		{
			tutorialClear = t;
		}
		public Result(Tutorial clear, string prefix)
		{
			tutorialClear = clear;
			tutorialPrefix = prefix;
		}
	}
}
