/*
 * Empty result object passed back when the prize scene returns.
 */
namespace Peltevex.Scenes.Daily.Prize
{
    public class Result
    {
    }
}
