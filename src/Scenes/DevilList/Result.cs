using TALVORA.Mst;
using TALVORA.uGUI;
using Peltevex.Game.Devil.Manager;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilList
{
    /// <summary>
    /// Passed to Back when leaving this scene; it has no fields.
    /// </summary>
    public class Result
    {
    }
}
