/*
 * Gathers several EventReceiver components into one handler. Start points each receiver's onEvent
 * at CallOnEvent, which forwards the id to OnEvent.
 */
using System;
using UnityEngine;

namespace Peltevex.Common.Animation
{
    /// <summary>
    /// 複製されるイベントレシーバ
    /// </summary>
    public class EventReceiverSet : MonoBehaviour
    {
        /// <summary>
        /// アニメーションイベントで使用する
        /// </summary>
        [SerializeField]
        private EventReceiver[] mReceivers;

        /// <summary>
        /// IDを受け取るイベントアクセス
        /// </summary>
        private System.Action<int> mOnEvent;

        /// <summary>
        /// onEventアクセサ
        /// </summary>
        public System.Action<int> OnEvent
        {
            get { return this.mOnEvent; }
            set { this.mOnEvent = value; }
        }

        /// <summary>
        /// CallOnEvent
        /// </summary>
        /// <param name="id">Identifier.</param>
        private void CallOnEvent(int id)
        {
            // OnEvent is read at call time, so it can be assigned or replaced after Start without
            // rewiring the receivers.
            if (this.OnEvent != null)
            {
                this.OnEvent(id);
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            foreach (var receiver in this.mReceivers)
            {
                // Overwrites any handler already set on the receiver.
                receiver.onEvent = this.CallOnEvent;
            }
        }
    }
}
