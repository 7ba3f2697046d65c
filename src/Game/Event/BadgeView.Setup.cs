/*
 * Holds the Setup step that Create runs on every new badge; its body is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Utility;

using TALVORA.Common;
using Peltevex.Http.Event;

namespace Peltevex.Game.Event
{

    public partial class BadgeView : MonoBehaviour
    {
        void Setup()
        {
            
        }
      
    }
}
