/*
 * Carries the evolve Model into the DoEvolve scene.
 */
namespace Peltevex.Scenes.Evolve.DoEvolve
{
	public class Argument
	{
        public Model model;

        public Argument(Model model)
        {
            this.model = model;
        }
    }
}
