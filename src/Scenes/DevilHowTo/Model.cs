/*
 * Shared state: Scene sets the devil and how-to data, and Control adds the chart and fusion
 * results.
 */
using Peltevex.Http.Devil;
using static Peltevex.Game.Fusion.Manager;

namespace Peltevex.Scenes.DevilHowTo
{
    public class Model
    {
        public SCDevil      devil;
        public SCDevilHowTo howto;
        public int[][] fusion_races;
        public bool is_multi_race;
        public FusionChart chart;
    }
}
