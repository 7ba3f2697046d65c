/*
 * Empty class with a parameterless constructor and no state or behavior.
 */
using UnityEngine;

namespace Peltevex.Scenes.GachaScene
{
    public class Connect
    {
        public Connect()
        {
        }
    }
}
