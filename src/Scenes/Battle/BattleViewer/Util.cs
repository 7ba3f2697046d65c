/*
 * A class with no fields and a constructor that does nothing.
 */
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Battle;
using Peltevex.Http.Tutorial;
using Peltevex.Game;


namespace Peltevex.Scenes.Battle.BattleViewer
{
    public class Util
    {
        public Util()
        {
        }
    }
}
