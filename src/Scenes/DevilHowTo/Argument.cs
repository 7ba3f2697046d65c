/*
 * Holds the devil whose how-to screen the status view opens.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilHowTo {
    public class Argument {
        public SCDevil devil;
        public Argument(SCDevil devil) {
            this.devil = devil;
        }
    }
}
