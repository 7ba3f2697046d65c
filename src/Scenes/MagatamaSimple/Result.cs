/*
 * Empty result passed to Manager.Back when the simple scene returns.
 */
namespace Peltevex.Scenes.MagatamaSimple
{
	public class Result
	{
		public Result()
		{}
	}
}
