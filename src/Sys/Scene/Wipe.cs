/*
 * Lists wipe styles; unnumbered members continue from Random = 1, so Fade is 3.
 */
namespace Peltevex.Sys.Scene
{
    public enum Wipe
    {
        None        = 0,
        Random      = 1,
        RandomReverse,
        Fade,
        Triangle,
        Vortex,
        Battle,
        BattleFade,
    }
}
