using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common.Localize;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Utility;

using TALVORA.Common;
using Peltevex.Http.Event;

namespace Peltevex.Game.Event
{
    using EventManager = Peltevex.Http.Event.Manager;

    public partial class BadgeView : MonoBehaviour
    {
        /// <summary>
        /// The method is empty, so Create only instantiates the prefab.
        /// </summary>
        void Setup()
        {
            
        }
      
    }
}
