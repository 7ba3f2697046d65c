/*
 * Holds the user name that Scene receives and the view shows for a player summoner.
 */
namespace Peltevex.Scenes.SummonerSimple {
    public class Model {
        private string user_name = string.Empty;
        public Model() { }
        public string User_name { get => user_name; set => user_name = value; }
    }
}
