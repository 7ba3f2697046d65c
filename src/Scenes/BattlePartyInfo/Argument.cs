/*
 * Carries one summoner into the BattlePartyInfo scene.
 */
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.BattlePartyInfo
{
	public class Argument
	{
		public SCSummoner summoner = null;

		public Argument(SCSummoner summoner)
		{
			this.summoner = summoner;
		}
	}
}
