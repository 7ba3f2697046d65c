using UnityEngine;
using Peltevex.Sys.Network;
using Peltevex.Http;
using HttpRequest = Peltevex.Http.HttpRequest;
using Peltevex.Http.Event;

namespace Peltevex.Game.Event
{
    /// <summary>
    /// This class holds no state or behaviour.
    /// </summary>
    public class Model
    {
        public Model()
        {
        }
    }
}
