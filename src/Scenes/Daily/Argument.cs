/*
 * Empty argument type for the Daily scene; it carries no data.
 */
namespace Peltevex.Scenes.Daily
{
    public class Argument
    {
    }
}
