/*
 * Plays a wipe transition on demand: WipeStart shows the object, hands the caller's two callbacks
 * to the WipeWaveFade component as its WipeNext and End actions, and fires the animator's "entry"
 * trigger. The End action runs the finish callback and then hides the object again, so the view
 * stays inactive between transitions.
 */
using Peltevex.Scenes.Battle.UI.AnimEvent;

namespace Peltevex.Scenes.Battle.UI
{
    using System;
    using TALVORA.Common;
    using UnityEngine;

    /// <summary>
    /// トランジション演出
    /// </summary>
    public class WaveFadeView : MonoBehaviour
    {
        /// <summary>
        /// フェードアウトタイム.
        /// </summary>
        private const float FadeOutTime = 0.2f;

        /// <summary>
        /// フェードインタイム.
        /// </summary>
        private const float FadeInTime = 0.2f;

        /// <summary>
        /// 時間待機.
        /// </summary>
        private const float FadeWaitTime = 0.2f;

        /// <summary>
        /// アニメーター.
        /// </summary>
        [SerializeField]
        private Animator animator_;

        /// <summary>
        /// アニメーションEvent.
        /// </summary>
        [SerializeField]
        private WipeWaveFade animFade_;

        /// <summary>
        /// ワイプ演出開始.
        /// </summary>
        /// <param name="actNext">次のアクション.</param>
        /// <param name="actFinish">終了アクション.</param>
        public void WipeStart(System.Action actNext, System.Action actFinish)
        {
            this.gameObject.SetActive(true);

            // Wrapped in a lambda so a null actNext is skipped; it is assigned with = rather than
            // +=, so a later WipeStart replaces the earlier callback instead of adding to it.
            this.animFade_.WipeNext = () =>
            {
                if (actNext != null)
                {
                    actNext();
                }
            };

            this.animFade_.End = () =>
            {
                if (actFinish != null)
                {
                    actFinish();
                }

                this.gameObject.SetActive(false);
            };

            this.animator_.SetTrigger("entry");
        }
    }
}
