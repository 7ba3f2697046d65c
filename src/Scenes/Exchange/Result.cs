/*
 * Empty result passed back when leaving the exchange scene.
 */
namespace Peltevex.Scenes.Exchange
{
	public class Result
	{
		public Result()
		{
		}
	}
}
