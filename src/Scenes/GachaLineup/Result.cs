/*
 * Empty object that OnBackScene hands back to the previous scene.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaLineup
{
    public class Result
    {
    }
}
