/*
 * Shows an event bonus balloon with a discount value. Create fills in the value and fires the
 * entry trigger. CreateNoAnim fills in the value and lock cover without animating, so QuestManager
 * can later choose between a plain entry and a synchronised fade. The fade methods start the fade
 * state at a given point, report whether it is playing and how far it has got, and register the
 * callback run when the fade entry ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Peltevex.Game.EventBonusBalloon
{
    using Peltevex.Sys.UI;
    using Peltevex.Common.UI;
    using TALVORA.Common;
    using Peltevex.Game.EventMission;
    using Peltevex.Http.Event;
    using Peltevex.Common;

    public class DiscountView : MonoBehaviour
    {

        /// <summary>
        /// ソロ用バルーンの作成
        /// </summary>
        /// <param name="discount">割引値</param>
        /// <param name="root">親Transform</param>
        public static DiscountView Create(int discount, Transform root)
        {
            // This path fires the entry animation immediately.
            var view = Manager.Create<DiscountView>("Prefabs/EventBonusBalloon/event_bonus_balloon_discount", root);
            view.Setup(discount);
            return view;
        }

        /// <summary>
        /// アニメーションを起動せず作成
        /// </summary>
        public static DiscountView CreateNoAnim(int discount, bool isLockCover, Transform root)
        {
            // No trigger is fired; the caller decides later which animation to play.
            var view = Manager.Create<DiscountView>("Prefabs/EventBonusBalloon/event_bonus_balloon_discount", root);
            view.SetupNoAnim(discount);
            view.SetLockCover(isLockCover);
            return view;
        }

        /// <summary>
        /// フェード演出のEntry
        /// </summary>
        public void OnAnyFadeEntry(float normalizedTime)
        {
            anim.gameObject.SetActive(true); // 強制的に起動
            // A layer of -1 plays the first state with this name; normalizedTime lets the fade
            // resume where another balloon had reached, and 0 starts from the beginning.
            anim.Play("event_balloon_any_fade_entry", -1, normalizedTime);
        }

        /// <summary>
        /// アニメーションステート取得（フェード）
        /// </summary>
        public bool IsAnimStateFade()
        {
            // Checks only the base layer; the result is true only while the fade state is the
            // current one.
            return anim.GetCurrentAnimatorStateInfo(0).IsName("event_balloon_any_fade_entry");
        }

        /// <summary>
        /// アニメーションの経過時間取得
        /// </summary>
        public float AnimNormalizedTime()
        {
            // For a looping state this can exceed 1, and its integer part counts completed loops.
            return anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }

        /// <summary>
        /// 通常演出のEntry
        /// </summary>
        public void OnAnyEntry()
        {
            anim.SetTrigger("any_entry");
        }

        /// <summary>
        /// ロックカバーの表示
        /// </summary>
        public void SetLockCover(bool isActive)
        {
            gobLockCover.SetActive(isActive);
        }

        /// <summary>
        /// フェードアニメーション終了
        /// </summary>
        public void SetAnimFadeEnd(Action actEnd)
        {
            // Replaces any callback set earlier.
            animFade_.EntryEnd = actEnd;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="discount">割引値</param>
        void Setup(int discount)
        {
            txtValue.text = discount.ToString();
            anim.SetTrigger("entry");
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="discount">割引値</param>
        public void SetupNoAnim(int discount)
        {
            txtValue.text = discount.ToString();
        }

        [SerializeField]
        Text txtValue;

        [SerializeField]
        Animator anim;

        [SerializeField]
        GameObject gobLockCover;

        [SerializeField]
        AnimEvent.Fade animFade_;

    }
}
