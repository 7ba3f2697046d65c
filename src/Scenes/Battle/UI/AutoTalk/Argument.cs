/*
 * Empty argument type passed when the auto-talk scene is created; it carries no data.
 */
using UnityEngine;
using Peltevex.Sys.Scene;
using Peltevex.Scenes.Battle;

namespace Peltevex
{
namespace Scenes.Battle.UI.AutoTalk
{
    public class Argument
    {
    }
}
}
