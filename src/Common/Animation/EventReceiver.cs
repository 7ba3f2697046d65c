using System;
using UnityEngine;

namespace Peltevex.Common.Animation
{
    /// <summary>
    /// アニメーションイベントから呼ばれる
    /// </summary>
    public class EventReceiver : MonoBehaviour
    {
        /// <summary>
        /// IDを受け取るイベント
        /// </summary>
        public System.Action<int> onEvent;

        /// <summary>
        /// アニメーションから呼ばれる
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void OnAnimationEvent(int id)
        {
            // Nothing happens when no handler is set, so animation events fired before wiring are
            // dropped.
            if (this.onEvent != null)
            {
                this.onEvent(id);
            }
        }
    }
}
