/*
 * Hands the shared evolve Model to the confirm scene's Control.
 */
namespace Peltevex.Scenes.Evolve.Confirm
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
