/*
 * Sent back on return; helper holds the tapped devil's uniq.
 */
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.HelperSelect
{
  public class Result
  {
    public SCSummoner[] summoners;
    public SCParty[] parties;
    public long helper;
  }
}
