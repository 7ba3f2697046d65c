/*
 * Carries the shared Model into the DoLearn scene.
 */
using Peltevex.Game;

namespace Peltevex.Scenes.Learn.DoLearn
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
