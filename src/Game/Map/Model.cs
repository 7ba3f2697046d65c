/*
 * Holds the dungeon array passed to Initialize and looks dungeons up by id.
 */
using Peltevex.Http.Map;
namespace Peltevex.Game.Map
{
    public class Model
    {
        private SCDungeon[] dungeons;

        public SCDungeon[] Dungeons
        {
            get
            {
                return dungeons;
            }
        }

        public void Initialize(SCDungeon[] dungeons)
        {
            this.dungeons = dungeons;
        }

        /// <summary>
        /// Returns the first match, or the default value when none matches; Array.Find throws if no
        /// array has been supplied.
        /// </summary>
        public SCDungeon GetDungeon(int id)
        {
            return System.Array.Find(dungeons, t => t.id == id);
        }
    }
}
