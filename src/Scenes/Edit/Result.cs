/*
 * Holds what the Edit scene returns through Manager.Back: parties, summoners, helper id and scroll
 * position.
 */
using Http = Peltevex.Http;

 namespace Peltevex.Scenes.Edit
{
    public class Result
    {
        public Http.Summoner.SCSummoner[] summoners;
        public Http.Party.SCParty[] parties;
        public long helper;
        public float scrollPos;
    }
}
