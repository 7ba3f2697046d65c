/*
 * A MonoBehaviour with no fields and an empty public constructor.
 */
using UnityEngine;

namespace Peltevex
{
    namespace Game
    {
        public class DevCapTrigger : MonoBehaviour
        {
            public DevCapTrigger()
            {
            }
        }
    }
}
