/*
 * Returned through Manager.Back by Scene.OnNextScene; it declares no members.
 */
using TALVORA.uGUI;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.DevilList
{
    public class Result
    {
    }
}
