/*
 * Input for the symbol scene: guild id, current symbol, candidate list and tutorial data.
 * Scene.ReceiveArgument passes symbol, list and igt to Model.Initialize and stores id separately.
 */
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Guild.Symbol
{
	public class Argument
	{
		public int id;

		public int symbol;

		public int[] symbolList;

		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		public Argument(int id, int symbol, int[] symbolList, SCInGameTutorial igt)
		{
			this.id = id;
			this.symbol = symbol;
			this.symbolList = symbolList;
			this.igt = igt;
		}
	}
}
