using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeonList
{
	/// <summary>
	/// Handed back by the list scene; its back button clears igt before returning.
	/// </summary>
	public class Result
	{
		public SCInGameTutorial igt;
		public Result(){}
	}
}
