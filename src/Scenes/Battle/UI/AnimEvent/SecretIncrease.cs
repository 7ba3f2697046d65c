/*
 * The private handlers OnEntryEnd and OnOutEnd each forward to a public, non-serialized callback.
 * Both callbacks start as BattleCommon.NoneAction, so they are invoked without a null check.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class SecretIncrease : MonoBehaviour
    {
        [NonSerialized]
        public System.Action EntryEnd = BattleCommon.NoneAction;
        [NonSerialized]
        public System.Action OutEnd = BattleCommon.NoneAction;

        private void OnEntryEnd()
        {
            EntryEnd.Invoke();
        }

        private void OnOutEnd()
        {
            OutEnd.Invoke();
        }
    }
}
