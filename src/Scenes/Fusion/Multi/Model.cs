/*
 * State for the multi-fusion scene: its fusion manager and a pending devil update.
 */
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Fusion.Multi
{
    public class Model
    {
        public Game.Fusion.Manager FusionManager { get; set; }

        public SCDevil updateDevil = null;
    }
}
