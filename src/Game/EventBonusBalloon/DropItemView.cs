/*
 * Shows an event drop balloon with the event's item icon and a fixed label. Create fills it in and
 * applies a lock state. Locking shows a cover object if the prefab has one, and otherwise tints
 * the icon and base images. The fade methods match those of DiscountView, so QuestManager can
 * alternate the two balloons.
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

    public class DropItemView : MonoBehaviour
    {
        [SerializeField]
        Text txt_;

        [SerializeField]
        Animator anim_;

        [SerializeField]
        Image imgBase_;

        [SerializeField]
        GameObject gobLockCover_;

        [SerializeField]
        RawImage rawItem_;

        [SerializeField]
        AnimEvent.Fade animFade_;

        [SerializeField]
        Color clrLock_ = Color.white;

        /// <summary>
        /// ソロ用バルーンの作成
        /// </summary>
        /// <param name="eventId">イベントID</param>
        /// <param name="root">親Transform</param>
        public static DropItemView Create(int eventId, bool isLock, Transform root)
        {
            // Unlike DiscountView.Create, this fires no entry trigger; QuestManager starts the
            // animation itself.
            var view = Manager.Create<DropItemView>("Prefabs/EventBonusBalloon/event_drop_balloon", root);
            view.Setup(eventId);
            view.SetLock(isLock);
            return view;
        }

        /// <summary>
        /// ロック状態の設定
        /// </summary>
        public void SetLock(bool isLock)
        {
            // A cover object, when assigned, takes precedence, and the tint colours are then left
            // unchanged.
            if (gobLockCover_!= null)
            {
                gobLockCover_.SetActive(isLock);
            }
            else if (isLock)
            {
                // clrLock_ defaults to white, so the locked tint looks the same as unlocked until
                // a colour is set in the inspector.
                rawItem_.color = clrLock_;
                imgBase_.color = clrLock_;
            }
            else
            {
                // Unlocking restores plain white on both images.
                rawItem_.color = Color.white;
                imgBase_.color = Color.white;
            }
        }

        /// <summary>
        /// フェード演出のEntry
        /// </summary>
        public void OnAnyFadeEntry(float normalizedTime)
        {
            anim_.gameObject.SetActive(true); // 強制的に起動
            // The object is activated first because an inactive animator does not play;
            // normalizedTime sets the starting point of the fade.
            anim_.Play("event_balloon_any_fade_entry", -1, normalizedTime);
        }

        /// <summary>
        /// アニメーションの経過時間取得
        /// </summary>
        public float AnimNormalizedTime()
        {
            return anim_.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }

        /// <summary>
        /// アニメーションステート取得（フェード）
        /// </summary>
        public bool IsAnimStateFade()
        {
            // Checks only the base layer's current state.
            return anim_.GetCurrentAnimatorStateInfo(0).IsName("event_balloon_any_fade_entry");
        }

        /// <summary>
        /// 通常演出のEntry
        /// </summary>
        public void OnAnyEntry()
        {
            anim_.SetTrigger("any_entry");
        }

        /// <summary>
        /// フェードアニメーション終了
        /// </summary>
        public void SetAnimFadeEnd(Action actEnd)
        {
            // Replaces any callback set earlier.
            animFade_.EntryEnd = actEnd;
        }


        public void Setup(int eventId)
        {
            // Utility resolves to the EventMission Utility, which loads the mission item icon for
            // this event id.
            Utility.LoadItemIcon(rawItem_, eventId);
            // The label comes from a fixed text key and does not vary by event.
            txt_.text = TALVORA.Text.Manager.GetText("game_event_drop_item");
        }
       
    }
}
