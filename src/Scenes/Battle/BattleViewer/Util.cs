using Peltevex.Common;
using Peltevex.Common.Request;
using Peltevex.Http;
using Peltevex.Http.Gid;
using Peltevex.Http.Battle.Tower;
using Peltevex.Http.Battle;
using Peltevex.Http.Tutorial;
using Peltevex.Game;

using Peltevex.Common.Save;

namespace Peltevex.Scenes.Battle.BattleViewer
{
    /// <summary>
    /// Holds no state or members.
    /// </summary>
    public class Util
    {
        public Util()
        {
        }
    }
}
