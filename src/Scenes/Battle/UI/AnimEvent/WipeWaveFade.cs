/*
 * The private OnWipeNext and OnEnd handlers call the WipeNext and End delegates directly, with no
 * null check, so they assume both keep a non-null value such as the BattleCommon.NoneAction
 * default.
 */
using System;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.AnimEvent
{
    public class WipeWaveFade : MonoBehaviour
    {
        [NonSerialized]
        public System.Action WipeNext = BattleCommon.NoneAction;

        [NonSerialized]
        public System.Action End = BattleCommon.NoneAction;

        private void OnWipeNext()
        {
            WipeNext();
        }

        private void OnEnd()
        {
            End();
        }
    }
}
