/*
 * Profile scene result type with only an empty constructor.
 */
namespace Peltevex.Scenes.Profile
{
	public class Result
	{
		public Result()
		{
		}
	}
}
