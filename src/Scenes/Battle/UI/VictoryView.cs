/*
 * Shows the victory banner. Setup hides the object, and Play activates it, fires the "win" trigger
 * and waits until the entry animation ends. AnyStay can cut that wait short by setting isStay_ and
 * firing "stay".
 */
using System.Collections;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// 勝利表記.
    /// </summary>
    public class VictoryView : Base<VictoryView>
    {
        [SerializeField]
        private Animator anim_ = null;

        /// <summary>タップで待機状態へ飛ばされたか.</summary>
        private bool isStay_ = false;

        public static string PrefabName()
        {
            return "battle_win";
        }

        protected override void Setup()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 勝利表記を出し、登場アニメが終わるか AnyStay で待機へ飛ぶまで待つ.
        /// </summary>
        public IEnumerator Play()
        {
            isStay_ = false;
            this.gameObject.SetActive(true);
            anim_.SetTrigger("win");
            // One frame is yielded before the state info is read, so the Animator can process the
            // trigger set above first.
            yield return null;

            while (!isStay_ && anim_.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }

        /// <summary>
        /// どの状態からでも待機へ移る.
        /// </summary>
        public void AnyStay()
        {
            isStay_ = true;
            anim_.SetTrigger("stay");
        }
    }
}
