/*
 * The private handlers OnEntry, OnStay and OnOut each invoke the public callback of the same name.
 * The callbacks are non-serialized, start as BattleCommon.NoneAction and can be reassigned by
 * other code at any time.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class Victory : MonoBehaviour
    {
        [NonSerialized]
        public System.Action Entry = BattleCommon.NoneAction;

        [NonSerialized]
        public System.Action Stay = BattleCommon.NoneAction;

        [NonSerialized]
        public System.Action Out = BattleCommon.NoneAction;

        private void OnEntry()
        {
            Entry.Invoke();
        }

        private void OnStay()
        {
            Stay.Invoke();
        }

        private void OnOut()
        {
            Out.Invoke();
        }
    }
}
