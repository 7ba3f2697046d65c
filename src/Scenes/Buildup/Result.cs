/*
 * Carries no data; it consists of an empty constructor.
 */
namespace Peltevex.Scenes.Buildup
{
    public class Result
    {
    
        public Result() { }
    }
}
