/*
 * Empty result that the helper scene hands back when returning.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeonHelper
{
	public class Result
	{
		public Result(){}
	}
}
