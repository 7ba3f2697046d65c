/*
 * Builds up to three mission shortcuts (order, daily and event) from shortcut data and routes
 * their taps to scene changes. The constructor creates each view only when the data flags it and a
 * parent Transform is given, and it snapshots the events open at the current client time. Enable
 * must be called afterwards to attach the tap handlers, and Disable detaches them again without
 * destroying the views. The event view cycles through the open events using eventIdx, which the
 * private helpers keep in range and read for the current event's id and badge.
 */
using Peltevex.Http.Event;
using Peltevex.Scenes.EventMission;
using Peltevex.Scenes.Society.Mission;
using TALVORA.uGUI;
using UnityEngine;

namespace Peltevex.Game.Home
{
    /// <summary>
    /// ショートカット制御
    /// </summary>
    public class ShortCutControl
    {
        /// <summary>
        /// オーダー時のコールバック
        /// </summary>
        public System.Action onClickOrder;

        /// <summary>
        /// デイリー時のコールバック
        /// </summary>
        public System.Action onClickDaily;

        /// <summary>
        /// イベント時のコールバック
        /// </summary>
        public System.Action<int> onClickEvent;

        /// <summary>
        /// オーダービュー
        /// </summary>
        private MissionOrderView missionOrderView;

        /// <summary>
        /// デイリービュー
        /// </summary>
        private MissionDailyView missionDailyView;

        /// <summary>
        /// イベントミッションビュー
        /// </summary>
        EventMissionView eventMissionView;

        /// <summary>
        /// ショートカット
        /// </summary>
        private Peltevex.Http.Home.SCShortCut shortCut_ = null;

        /// <summary>
        /// イベント配列
        /// </summary>
        private SCBD[] events = null;

        /// <summary>
        /// イベントインデックス
        /// </summary>
        private int eventIdx = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="shortCut">ショートカット情報</param>
        /// <param name="param">パラメータ</param>
        public ShortCutControl(Peltevex.Http.Home.SCShortCut shortCut, Param param)
        {
            // The data is stored before the null check so IsEventBadge can consult event_badges
            // later; with a null param nothing is built, but the data is still kept.
            shortCut_ = shortCut;

            // 引数が無い時は何も作成しない
            if (param == null || shortCut == null) return;

            // オーダーView
            if (shortCut.is_order && param.trsOrder != null)
            {
                missionOrderView = MissionOrderView.Create(shortCut.is_order_badge, param.trsOrder);
            }

            // デイリーView
            if (shortCut.is_daily && param.trsDaily != null)
            {
                missionDailyView = MissionDailyView.Create(shortCut.is_daily_badge, param.trsDaily);
            }

            // オープンイベント取得
            GetOpenEvent();

            // イベントView
            if (IsEvent() && param.trsEvent != null)
            {
                // eventIdx starts at -1, so it must be reset to 0 before GetCurrentEvent runs, or
                // events[-1] would throw. IsEvent has already ensured at least one event, so
                // GetCurrentEvent is non-null here.
                ResetEvent();
                // The next-arrow flag is true only when two or more events are open; with a single
                // event no arrow is shown.
                eventMissionView = EventMissionView.Create(GetCurrentEvent().id,
                        IsEventBadge(), IsNextEventButton(), param.trsEvent);
            }
        }

        /// <summary>
        /// ボタン有効化
        /// </summary>
        public void Enable()
        {
            // オーダー
            if (missionOrderView != null)
            {
                // Order opens Society.Mission with the default Backable attribute and no argument.
                // The daily handler below differs only by attaching an Argument.
                missionOrderView.onClick = () =>
                {
                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;
                    Sys.Scene.Manager.Change("Society.Mission", attribute);
                };
            }

            // デイリー
            if (missionDailyView != null)
            {
                missionDailyView.onClick = () =>
                {
                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;
                    attribute.arg = new Peltevex.Scenes.Society.Mission.Argument(false, null, 1);
                    Sys.Scene.Manager.Change("Society.Mission", attribute);
                };
            }

            // イベント
            if(eventMissionView != null)
            {
                // The event id comes from the view, so the EventMission scene opens for whichever
                // event is currently shown.
                eventMissionView.onClick = (evt_id) =>
                {
                    Sys.Scene.Attribute attribute = Sys.Scene.Attribute.Backable;

                    Peltevex.Scenes.EventMission.Argument argument = new Peltevex.Scenes.EventMission.Argument(evt_id);
                    attribute.arg = argument;
                    Sys.Scene.Manager.Change("EventMission", attribute);
                };

                // 次へ矢印
                eventMissionView.onClickChange = (evt_id) =>
                {
                    // NextEvent must run before SetEvent so the refreshed view shows the new
                    // index's id and badge; with three events, for example, index 2 moves to 0.
                    NextEvent();
                    eventMissionView.SetEvent(GetCurrentEvent().id, IsEventBadge());
                };
            }
        }

        /// <summary>
        /// ボタン無効化
        /// </summary>
        public void Disable()
        {
            // オーダー
            if (missionOrderView != null)
            {
                // Only the handlers are dropped. The views stay on screen, and the order and daily
                // buttons, which null-check onClick, become inert until Enable runs again.
                missionOrderView.onClick = null;
            }

            // デイリー
            if (missionDailyView != null)
            {
                missionDailyView.onClick = null;
            }

            // イベント
            if(eventMissionView != null)
            {
                // Both the open handler and the next-arrow handler are cleared, so cycling stops
                // as well.
                eventMissionView.onClick = null;

                eventMissionView.onClickChange = null;
            }
        }

        //======================================
        // 関数		: GetOpenEvent
        // 概要		: バナー表示に応じてオープンイベントを取得
        // 引数		: なし
        // 返値		: なし
        //======================================
        private void GetOpenEvent()
        {
            // clientTime is read only here, from the constructor, so the open event list is a
            // snapshot and does not change while this control lives.
            long systemTime = TALVORA.Common.Time.Manager.clientTime;
            events = Peltevex.Game.EventMission.Utility.GetOpenEvent(systemTime);
        }

        //======================================
        // 関数		: GetCurrentEvent
        // 概要		: 現在表示中のイベントを取得
        // 引数		: なし
        // 返値		: 現在表示中のイベント(非表示中はnull)
        //======================================
        private SCBD GetCurrentEvent()
        {
            if (!IsEvent()) return null;

            // Callers must keep eventIdx within 0 to Length-1. ResetEvent and NextEvent are the
            // only methods that write it.
            return events[eventIdx];
        }

        //======================================
        // 関数		: IsEventBadge
        // 概要		: 現在表示中のイベントが新着か判定
        // 引数		: なし
        // 返値		: 現在表示中のイベントが新着の場合true
        //======================================
        private bool IsEventBadge()
        {
            if (shortCut_ == null || shortCut_.event_badges == null) return false;

            SCBD evt = GetCurrentEvent();
            if (evt == null) return false;

            // Looks for a badge entry whose id matches the current event and whose is_badge is
            // set. An entry with the matching id but is_badge false counts as no badge.
            int index = System.Array.FindIndex
                (
                    shortCut_.event_badges,
                    (T) =>	//	Predicate<Http.EventMission.SCBadge>
                    {
                        return T.id == evt.id && T.is_badge == true;
                    }
                );

            if (index < 0) return false;

            return true;
        }

        //======================================
        // 関数		: IsEvent
        // 概要		: 表示中のイベントがあるかどうか
        // 引数		: なし
        // 返値		: 表示中のイベントがある場合true
        //======================================
        private bool IsEvent()
        {
            // A null array and an empty array are treated alike, so a lookup returning either
            // leaves the event view uncreated.
            if (events == null || events.Length == 0)
            {
                return false;
            }

            return true;
        }

        //======================================
        // 関数		: IsNextEventButton
        // 概要		: 次へ移動ボタンを表示するかどうかを取得
        // 引数		: なし
        // 返値		: 次へ移動ボタンを表示する場合true
        //======================================
        private bool IsNextEventButton()
        {
            if (!IsEvent()) return false;

            // イベント一つの時は次イベント移動ボタンなしで固定
            if (events.Length < 2) return false;

            return true;
        }

        //======================================
        // 関数		: ResetEvent
        // 概要		: 表示中イベントをリセット
        // 引数		: なし
        // 返値		: なし
        //======================================
        private void ResetEvent()
        {
            eventIdx = 0;
        }

        //======================================
        // 関数		: NextEvent
        // 概要		: 次のイベントへ表示移動
        // 引数		: なし
        // 返値		: なし
        //======================================
        private void NextEvent()
        {
            if (!IsEvent())
            {
                // With no open events the index returns to -1, its initial value meaning no
                // selection.
                eventIdx = -1;
                return;
            }

            eventIdx++;
            // Wraps back to the first event; with events.Length 3 the sequence is 0, 1, 2, 0.
            if (eventIdx >= events.Length)
            {
                eventIdx = 0;
            }
        }

        /// <summary>
        /// ショートカットコントロールパラメータ
        /// </summary>
        public class Param
        {
            /// <summary>
            /// オーダー
            /// </summary>
            public Transform trsOrder;
            /// <summary>
            /// デイリー
            /// </summary>
            public Transform trsDaily;
            /// <summary>
            /// イベント
            /// </summary>
            public Transform trsEvent;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="trsOrder">オーダー親</param>
            /// <param name="trsDaily">デイリー親</param>
            /// <param name="trsEvent">イベント親</param>
            public Param(Transform trsOrder, Transform trsDaily, Transform trsEvent)
            {
                // Any of the three parents may be null, and the constructor then skips creating
                // that view.
                this.trsOrder = trsOrder;
                this.trsDaily = trsDaily;
                this.trsEvent = trsEvent;
            }
        }
    }
}
