/*
 * The private OnEntryEnd handler forwards to EntryEnd, which starts as BattleCommon.NoneAction and
 * is excluded from Unity serialization.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class SmnChange : MonoBehaviour
    {
        [NonSerialized]
        public System.Action EntryEnd = BattleCommon.NoneAction;

        private void OnEntryEnd()
        {
            EntryEnd.Invoke();
        }
    }
}
