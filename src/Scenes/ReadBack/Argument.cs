/*
 * Empty argument type with no fields; constructing it sets no state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.ReadBack
{
    public class Argument
    {
        public Argument()
        {

        }
    }
}
