/*
 * Carries two flags into the boost scene: is_battle_list, and is_talk, which defaults to false.
 */
namespace Peltevex.Scenes.Boost
{
    public class Argument
    {
        public bool is_battle_list;
        public bool is_talk;
        public Argument( bool is_battle_list, bool is_talk = false )
        {
            this.is_battle_list = is_battle_list;
            this.is_talk = is_talk;
        }
    }

}
