/*
 * Carries the summoner tapped in the chooser back to the park party scene.
 */
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.BattleParkParty.SelectSummoner
{
	public class Result
	{
		public SCSummoner smn;
	}
}
