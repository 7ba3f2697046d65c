/*
 * Carries the magatama that the detail scene shows; Scene.ReceiveArgument copies it into the
 * model.
 */
using Peltevex.Http.Item;
using Peltevex.Http.Magatama;

namespace Peltevex.Scenes.Magatama.Detail
{
    public class Argument
    {
        public SCMagatama magatama;

        public Argument(SCMagatama magatama)
        {
            this.magatama = magatama;
        }
    } // class Argument
} // namespace Peltevex.Scenes.Magatama.Detail
