/*
 * Forwards OnEnd calls to the onEnd delegate, which GkCoopTurnView sets to apply one supporter's
 * damage.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
    public class GkPlayerInfoRootEvent : MonoBehaviour
    {
        public System.Action onEnd;
        public void OnEnd()
        {
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
