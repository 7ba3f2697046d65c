/*
 * Holds the magatama ranking rows; assigning them sorts the array in place by ascending rank, so
 * ranks 3, 1, 2 become 1, 2, 3.
 */
using System;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class Model {
        SCMagatamaRank[] mgtms;
        public SCMagatamaRank[] Mgtms {
            get { return mgtms; }
            set {
                mgtms = value;
                Array.Sort(mgtms, (SCMagatamaRank a, SCMagatamaRank b) => { return a.rank - b.rank;});
            }
        }
    }
}
