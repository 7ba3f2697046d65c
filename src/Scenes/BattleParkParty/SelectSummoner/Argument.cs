/*
 * Carries the summoner list and the currently chosen summoner into the summoner chooser.
 */
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.BattleParkParty.SelectSummoner
{
	public class Argument
	{
		public SCSummoner[] smns = null;
		public SCSummoner smn = null;

		public Argument(SCSummoner[] smns, SCSummoner smn)
		{
			this.smns = smns;
			this.smn = smn;
		}
	}
}
