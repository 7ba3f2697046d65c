/*
 * Carries the magatama ranking rows handed to the magatama ranking scene.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class Argument {
        public SCMagatamaRank[] mgtms = null;

        public Argument(SCMagatamaRank[] mgtms) {
            this.mgtms = mgtms;
        }
    }
}
