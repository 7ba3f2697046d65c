/*
 * Carries the long value uniq as the argument for an evolve scene.
 */
namespace Peltevex.Scenes.Evolve
{
    public class Argument
    {
        public long uniq;

        public Argument(long uniq)
        {
            this.uniq = uniq;
        }
    }
}
