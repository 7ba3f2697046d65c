/*
 * Carries either a summoner record to show directly or a user id to fetch one; user_id stays -1
 * with the first constructor, which Scene treats as no fetch.
 */
namespace Peltevex.Scenes.SummonerSimple {
    public class Argument {
        public Http.Summoner.SCSummoner summoner;
        public int user_id = -1;
        public string user_name = string.Empty;
        public Argument(Http.Summoner.SCSummoner summoner, string user_name = "") {
            this.summoner = summoner;
            this.user_name = user_name;
        }
        public Argument(int user_id, string user_name = "") {
            this.user_id = user_id;
            this.user_name = user_name;

        }
    }
}
