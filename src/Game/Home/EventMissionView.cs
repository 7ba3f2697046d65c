/*
 * Shows an event mission banner on the home screen. Create loads the prefab, stores whether the
 * change button should show and fills the banner for one event; SetEvent fills it again for
 * another event and plays a switch animation. Filling sets the event's button image, rebinds both
 * buttons to report the event id, shows or hides the badge and starts a remaining-time display.
 * When IsPeriod reports true, the time is hidden, an end label shows and the image turns gray.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using TimeFormat = Peltevex.Common.Static.TimeFormat;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Home
{
    public class EventMissionView : MonoBehaviour
    {
        public Action<int>      onClick;
        public Action<int>      onClickChange;

        #region accessor

        [SerializeField] private Animator anim;
        [SerializeField] private Button btn;
        [SerializeField] private Button   btnChange;
        [SerializeField] private Transform trsBadge;
        [SerializeField] private RawImage rimgBtn;

        [SerializeField] private RestTimeView time;
        [SerializeField] private Text txtTime;
        [SerializeField] private Text txtDay;
        [SerializeField] private GameObject goTimeIcon;

        [SerializeField] private Material matGray;
        [SerializeField] private Material matNorm;

        [SerializeField] private Texture    texDummy;

        private bool is_next_button_;

        #endregion accessor

        #region method

        // ビューの作成
        //
        public static EventMissionView Create(int evt_id, bool is_badge, bool is_next_button, Transform parent)
        {
            EventMissionView view = Peltevex.Sys.UI.Manager.Create<EventMissionView>("Prefabs/Home/mission_induction_event", parent);
            // Must be set before Setup, because _setup reads it to show or hide the change button.
            view.is_next_button_ = is_next_button;

            view.Setup(evt_id, is_badge);
            
            return view;
        }

        public void SetEvent(int evt_id, bool is_badge)
        {
            _setup(evt_id, is_badge);

            if (anim != null)
            {
                anim.SetTrigger("switch");
            }
        }

        public void Close()
        {
            // onClick is cleared before the object is destroyed; onClickChange is left as it is.
            onClick = null;
            UnityEngine.Object.Destroy(this.gameObject);
        }

        #endregion method

        #region private

        private void Setup(int evt_id, bool is_badge)
        {
            _setup(evt_id, is_badge);
        }

        private void _setup(int evt_id, bool is_badge)
        {
            // texDummy is shown first, and then the event's button resource is requested for the
            // same image.
            rimgBtn.texture = texDummy;

            string resource = Peltevex.Game.EventMission.Utility.GetEventResourceButtonName(evt_id);

            ImageLoader.Request(rimgBtn, resource);

            // Listeners are removed before adding, so repeated SetEvent calls leave one handler
            // per button, bound to the latest evt_id.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick(evt_id);
                }
            });

            btnChange.gameObject.SetActive(is_next_button_);
            btnChange.onClick.RemoveAllListeners();
            btnChange.onClick.AddListener(() =>
            {
                if (onClickChange != null)
                {
                    onClickChange(evt_id);
                }
            });

            trsBadge.gameObject.SetActive(is_badge);

            // 残り時間
            long restTime = Peltevex.Game.EventMission.Utility.LeftTimePeriod(evt_id);

            // restTime comes from LeftTimePeriod for this event and is shown in HHMMSS format.
            time.Setup(restTime, null, false, -1, TimeFormat.HHMMSS);

            var is_end = Peltevex.Game.EventMission.Utility.IsPeriod(evt_id);

            // When IsPeriod is true the end label shows, the timer text and icon are hidden, and
            // matGray replaces matNorm.
            if (Peltevex.Game.EventMission.Utility.IsPeriod(evt_id))
            {
                txtDay.text = TALVORA.Text.Manager.GetText("event_mission_end");
            }
            else
            {
                txtDay.text = string.Empty;
            }

            txtTime.gameObject.SetActive(!(is_end));
            goTimeIcon.SetActive(!(is_end));
            
            //マテリアル設定
            rimgBtn.material = (is_end) ? matGray : matNorm;
        }

        #endregion private
    }
}
