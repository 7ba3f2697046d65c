/*
 * Declares an event model with an empty constructor and no state.
 */
using UnityEngine;
using Peltevex.Http;
using Peltevex.Http.Event;

namespace Peltevex.Game.Event
{
    public class Model
    {
        public Model()
        {
        }
    }
}
