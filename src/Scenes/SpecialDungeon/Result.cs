/*
 * Empty result object with no fields for this scene to return.
 */
namespace Peltevex.Scenes.SpecialDungeon
{
	public class Result
	{
		public Result()
		{
		}
	}
}
