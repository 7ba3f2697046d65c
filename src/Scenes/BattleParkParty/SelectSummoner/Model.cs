/*
 * Adds the currently chosen summoner to the summoner list model so the view can mark it as
 * selected.
 */
using TALVORA.Http;
using Peltevex.Game.SummonerList;
using Peltevex.Scenes.SummonerList;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.BattleParkParty.SelectSummoner
{
	public class Model : Scenes.SummonerList.Model
	{
		public SCSummoner SelectSummoner { get; set; }
	}
}
