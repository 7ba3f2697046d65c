/*
 * Returned to the previous scene on back, carrying the devil shown.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes
{
	namespace DevilSimple
	{
		public class Result
		{
			public SCDevil devil;

			public Result()
			{
			}
		}
	}
}
