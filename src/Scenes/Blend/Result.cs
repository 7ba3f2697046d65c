/*
 * Empty class whose only member is a parameterless constructor; it carries no data.
 */
using Http = Peltevex.Http;

namespace Peltevex.Scenes.Blend
{
    public class Result
    {
        public Result()
        {
        }
    }
}
