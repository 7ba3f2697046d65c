/*
 * Declares a two-member enum; by default numbering DarkZorn is 0 and Poison is 1.
 */
namespace Peltevex.Scenes.Dungeon.Pool
{
    public enum Type
    {
        DarkZorn,
        Poison,
    }
}
