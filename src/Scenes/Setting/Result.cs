/*
 * Empty result type the setting scene keeps for returning to the previous scene; it carries no
 * data.
 */
using Peltevex.Http.Battle;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Setting
{
    public class Result
    {
        public Result()
        {
        }
    }
}
