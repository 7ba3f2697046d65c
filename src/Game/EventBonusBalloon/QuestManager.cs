/*
 * Manages the result balloons for solo quests. Each View belongs to one quest and holds up to two
 * balloons: an AP discount and an item drop. A quest with one balloon plays its normal entry. A
 * quest with both enters fade mode: when either balloon's fade ends, it hides itself and starts
 * the other's fade from 0, so the pair alternates. Every view is listed in the manager. When a
 * view enters fade mode, it copies the type and progress of a view already fading, so all pairs on
 * screen alternate in step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http.Event;
using System.Collections.Generic;
using TALVORA.Common;

namespace Peltevex.Game.EventBonusBalloon
{
    using Peltevex.Common.UI;
    using Peltevex.Common;
    using Peltevex.Http.Quest;

    /// <summary>
    /// クエスト画面リザルト演出管理者(ソロ用)
    /// </summary>
    public class QuestManager
    {
        /// <summary>
        /// 演出種類
        /// </summary>
        public enum EventType : int
        {
            /// <summary>
            /// Ap is 0, the default used when no other view is fading.
            /// </summary>
            Ap = 0,
            Drop
        }

        /// <summary>
        /// Snapshot of which balloon is fading and how far its fade has progressed.
        /// </summary>
        public class AnimData
        {
            public AnimData(EventType type, float time)
            {
                Type = type;
                Time = time;
            }

            public EventType Type { get; private set; }

            public float Time { get; private set; }
        }

        /// <summary>
        /// 管理リスト
        /// </summary>
        public class View
        {
            /// <summary>
            /// 親Transform
            /// </summary>
            Transform trsRoot_;

            public DiscountView ApView { get; private set; }

            public DropItemView DropView { get; private set; }

            public bool IsFadeAnim { get; private set; }

            public bool IsApAnim { get; private set; }

            public bool IsDropAnim { get; private set; }

            /// <summary>
            /// Views are hidden, never destroyed, so once either balloon exists this stays false.
            /// </summary>
            public bool IsNull { get { return ApView == null && DropView == null; } }

            public View(Transform trsRoot)
            {
                trsRoot_ = trsRoot;

            }

            /// <summary>
            /// Assumes the balloon of the given type exists; the manager only calls this for views
            /// that have both.
            /// </summary>
            public void Play(EventType type, float normalizedTime)
            {
                switch (type)
                {
                    case EventType.Ap:
                        ApView.gameObject.SetActive(true);
                        ApView.OnAnyFadeEntry(normalizedTime);
                        break;
                    case EventType.Drop:
                        DropView.gameObject.SetActive(true);
                        DropView.OnAnyFadeEntry(normalizedTime);
                        break;
                }
            }

            /// <summary>
            /// Views not in fade mode report nothing, even if a balloon is active.
            /// </summary>
            public AnimData GetFadeActiveData()
            {
                AnimData animData = null;
                if (IsFadeAnim == false)
                {
                    return null;
                }

                if (ApView != null && ApView.gameObject.activeInHierarchy == true && ApView.IsAnimStateFade() == true)
                {
                    animData = new AnimData(EventType.Ap, ApView.AnimNormalizedTime());
                }
                // Checked after AP, so if both balloons were in the fade state, Drop would be
                // reported.
                if (DropView != null && DropView.gameObject.activeInHierarchy == true && DropView.IsAnimStateFade() == true)
                {
                    animData = new AnimData(EventType.Drop, DropView.AnimNormalizedTime());
                }

                return animData;
            }

            /// <summary>
            /// A zero per_ap or re_id means that balloon is not shown. Existing views are hidden
            /// and reused, never destroyed; a reused view is set to the new quest's value.
            /// </summary>
            public void Update(SCQuestBase quest, bool isLock, QuestManager manager)
            {
                // per_ap is shown as the discount value and re_id selects the drop item.
                var apMulti = quest.per_ap;
                var re_id = quest.re_id;

                var isApCreate = false;
                var isDropCreate = false;

                if (apMulti != 0)
                {
                    if (ApView == null)
                    {
                        // Created without animating; the callback reads ApView and DropView when
                        // it runs, so it sees this view's current balloons.
                        ApView = DiscountView.CreateNoAnim(apMulti, isLock, trsRoot_);
                        ApView.SetAnimFadeEnd(() =>
                        {
                            ApView.gameObject.SetActive(false);
                            if (DropView != null)
                            {
                                DropView.gameObject.SetActive(true);
                                DropView.OnAnyFadeEntry(0f);
                            }
                        });
                    }
                    else
                    {
                        ApView.SetupNoAnim(apMulti);
                        ApView.SetLockCover(isLock);
                    }
                    // Hidden for now; the combination check below decides what to show.
                    ApView.gameObject.SetActive(false);
                    isApCreate = true;
                }
                else
                {
                    if (ApView != null)
                    {
                        ApView.gameObject.SetActive(false);
                    }
                    isApCreate = false;
                }
                if (re_id != 0)
                {
                    if (DropView == null)
                    {
                        DropView = DropItemView.Create(re_id, isLock, trsRoot_);
                        DropView.SetAnimFadeEnd(() =>
                        {
                            DropView.gameObject.SetActive(false);
                            if (ApView != null)
                            {
                                ApView.gameObject.SetActive(true);
                                ApView.OnAnyFadeEntry(0f);
                            }
                        });
                    }
                    else
                    {
                        DropView.Setup(re_id);
                        DropView.SetLock(isLock);
                    }
                    // Hidden here for the same reason as the AP balloon.
                    DropView.gameObject.SetActive(false);
                    isDropCreate = true;
                }
                else
                {
                    if (DropView != null)
                    {
                        DropView.gameObject.SetActive(false);
                    }
                    isDropCreate = false;
                }

                // Reset first, so a view that drops to a single balloon leaves fade mode and
                // GetFadeActiveData ignores it.
                IsFadeAnim = false;
                if (isApCreate && !isDropCreate)
                {
                    ApView.gameObject.SetActive(true);
                    ApView.OnAnyEntry();
                }
                else if (!isApCreate && isDropCreate)
                {
                    DropView.gameObject.SetActive(true);
                    DropView.OnAnyEntry();
                }
                else if (isApCreate && isDropCreate)
                {
                    // With a null manager, both balloons stay hidden.
                    IsFadeAnim = true;
                    if (manager != null)
                    {
                        manager.Play(this);
                    }
                }
            }
        }

        /// <summary>
        /// Holds every view ever created, including single-balloon ones, which GetFadeActiveData
        /// filters out.
        /// </summary>
        List<View> fadeViews_ = new List<View>();

        /// <summary>
        /// ビュー構築
        /// </summary>
        public View CreateView(SCQuestBase quest, bool isLock, Transform trsRoot)
        {
            var view = new View(trsRoot);
            // Update runs before the view is added, so manager.Play cannot pick this view as its
            // own reference.
            view.Update(quest, isLock, this);
            fadeViews_.Add(view);
            return view;
        }

        /// <summary>
        /// アニメーション再生開始
        /// </summary>
        public void Play(View view)
        {
            // Drops views that have neither balloon.
            fadeViews_.RemoveAll((_view) => _view == null || _view.IsNull == true);
            foreach (var v in fadeViews_)
            {
                if (v == null)
                {
                    continue;
                }
                var data = v.GetFadeActiveData();
                if (data == null)
                {
                    continue;
                }

                // The first fading view found sets the phase. For example, if another view's Drop
                // fade is at 0.4, this view starts its Drop fade at 0.4.
                view.Play(data.Type, data.Time);
                return;
            }
            // With no view fading, the pair starts from the AP fade at 0.
            view.Play(EventType.Ap, 0);
        }
    }

}
