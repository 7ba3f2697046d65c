/*
 * Holds the values the scene passes back through Manager.Back when it returns.
 */
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.Summoner
{
	public class Result
	{
		public int partyIndex;
		public SCSummoner[] summoners;
		public float scrollPos;
	}
}
