/*
 * Forwards OnOutEnd to the assignable OutEnd action, which defaults to BattleCommon.NoneAction.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class AutoGauge : MonoBehaviour
    {
        [NonSerialized]
        public System.Action OutEnd = BattleCommon.NoneAction;
        private void OnOutEnd()
        {
            OutEnd();
        }
    }
}
