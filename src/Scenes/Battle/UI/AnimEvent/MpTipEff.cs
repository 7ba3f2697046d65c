/*
 * The private OnOutEnd handler forwards to OutEnd, which starts as BattleCommon.NoneAction and is
 * excluded from Unity serialization.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class MpTipEff : MonoBehaviour
    {
        [NonSerialized]
        public System.Action OutEnd = BattleCommon.NoneAction;

        private void OnOutEnd()
        {
            OutEnd.Invoke();
        }
    }
}
