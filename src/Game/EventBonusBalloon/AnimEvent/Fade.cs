/*
 * Runs the EntryEnd callback, when one is assigned, each time OnEntryEnd is invoked. DiscountView
 * and DropItemView assign that callback through SetAnimFadeEnd.
 */
using UnityEngine;
using System;

namespace Peltevex.Game.EventBonusBalloon.AnimEvent
{
    public class Fade : MonoBehaviour
    {
        /// <summary>
        /// フェードEntry終了
        /// </summary>
        [NonSerialized]
        public Action EntryEnd;
        
        /// <summary>
        /// フェードEntry終了
        /// </summary>
        void OnEntryEnd()
        {
            if (EntryEnd != null)
            {
                EntryEnd();
            }
        }
    }
}
