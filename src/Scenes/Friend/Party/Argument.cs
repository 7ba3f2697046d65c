/*
 * Carries the user id and display name into the friend party scene, with the name defaulting to an
 * empty string.
 */
namespace Peltevex.Scenes.Friend.Party
{

    public class Argument
    {
        public int user_id;
        public string user_name;

        public Argument(int user_id, string user_name = "")
        {
            this.user_id = user_id;
            this.user_name = user_name;
        }
    }
}
