/*
 * The scene-level model; all its state and sorting come from the base Game.DevilList.Model.
 */
using Peltevex.Common;
using Peltevex.Http.Devil;
using static Peltevex.Game.Fusion.Manager;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.DevilList
{
    public class Model : Game.DevilList.Model
    {
        public Model()
        {
        }
    }
}
