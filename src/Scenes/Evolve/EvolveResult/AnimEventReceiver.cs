///
/// 進化結果シーンのEventReceiver
/// 
using UnityEngine;

namespace Peltevex.Scenes.Evolve.EvolveResult
{
    /// <summary>
    /// レアリティEventReceiver
    /// </summary>
    public class AnimEventReceiver : MonoBehaviour
    {
        /// <summary>
        /// Receiveしたイベントの読み出し用デリゲート
        /// </summary>
        public System.Action onRarityEvent;
        /// <summary>
        /// View sets this to start filling the stat gauges.
        /// </summary>
        public System.Action onGaugeEvent;
        /// <summary>
        /// View sets this to raise its entry flag, which its result coroutine waits for.
        /// </summary>
        public System.Action onEntryDoneEvent;

        /// <summary>
        /// アニメーションの再生が開始したタイミングで呼び出し
        /// </summary>
        public void OnRarityAnimationStartEvent()
        {
            // Each handler runs its delegate only if one is assigned. An event that fires before
            // View.Setup assigns the delegate is dropped.
            if (onRarityEvent != null)
            {
                onRarityEvent();
            }
        }
        public void OnGaugeAnimationStartEvent()
        {
            if (onGaugeEvent != null)
            {
                onGaugeEvent();
            }
        }

        /// <summary>
        /// Entryのアニメーション終了
        /// </summary>
        public void OnEntryDoneEvent()
        {
            if (onEntryDoneEvent != null)
            {
                onEntryDoneEvent();
            }
        }
    }
}
