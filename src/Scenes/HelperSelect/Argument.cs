/*
 * Carries summoners, parties, a helper id, a message and a focus index into helper select; focus
 * defaults to 0 and is written back when the scene ends.
 */
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;

namespace Peltevex.Scenes.HelperSelect
{
  public class Argument
  {
    public SCSummoner[] summoners;
    public SCParty[] parties;
    public long helper;
    public string msg;
    public int focus;

    public Argument(SCSummoner[] summoners, SCParty[] parties, long helper, string msg, int focus = 0)
    {
      this.summoners = summoners;
      this.parties = parties;
      this.helper = helper;
      this.msg = msg;
      this.focus = focus;
    }
  }
}
