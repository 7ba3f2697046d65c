/*
 * Answers event-mission lookups over Context.events. It finds the open story missions and finds an
 * event by id. It builds button, logo, background, drama and item image paths from the event's img
 * or from its prize entry. It also reports the end of an event's period and reward window. Missing
 * events yield an empty string, 0 or false instead of throwing.
 */
using System;
using Peltevex.Http.Event;
using UnityEngine;
using TALVORA.Common;
using System.Linq;
using Peltevex.Common;
using Peltevex.Http;

using TALVORA.uGUI;
using Peltevex.Sys.UI;
using UnityEngine.UI;
using Peltevex.Utility;

namespace Peltevex.Game.EventMission
{
    using Peltevex.Common.UI;
    using SceneManager = Sys.Scene.Manager;
    using Peltevex.Game.MainMenu;

    public class Utility 
    {        
        /// <summary>
        /// 開催中のイベント(あとで条件変更の可能性あり)
        /// </summary>
        public static SCBD[] GetOpenEvent(long time)
        {
            // Keeps story missions that have started and whose reward window has not closed.
            // Events still running sort first, then the latest start, then the lowest id. For
            // example, at time 100 an event ending at 200 comes before one that ended at 90 but
            // pays rewards until 150.
            var events =
                  (from T in Context.events
                   where T.event_type == (int)EventType.STORY_MISSION &&
                         time >= T.term_start &&
                         time < T.term_reward_end
                   orderby T.term_end - time >= 0 ? 0 : 1, T.term_start descending, T.id
                   select T).ToArray();

            return events;
        }

        /// <summary>
        /// イベント取得
        /// </summary>
        public static SCBD GetEvent(int evt_id)
        {
            // Array.Find returns null when no event has this id; the callers below check for that.
            var evt = Array.Find(Context.events, (T) => { return T.id == evt_id; });
            return evt;
        }

        /// <summary>
        /// 各イベントのボタンリソース名
        /// </summary>
        public static string GetEventResourceButtonName(int evt_id)
        {
            var resourceName = GetEventResourceName(evt_id);
            // A missing event or an empty img gives an empty string, not a path.
            return string.IsNullOrEmpty(resourceName) ? string.Empty : Static.GetImageFilePath(Static.Icon.EventMissionButton, resourceName);
        }

        /// <summary>
        /// 各イベントのロゴリソース名
        /// </summary>
        public static string GetEventResourceLogoName(int evt_id)
        {
            var resourceName = GetEventResourceName(evt_id);
            return string.IsNullOrEmpty(resourceName) ? string.Empty : Static.GetImageFilePath(Static.Icon.EventMissionLogo, resourceName);
        }

        /// <summary>
        /// 各イベントのBGのリソース名
        /// </summary>
        public static string GetEventResourceBGName(int evt_id)
        {
            var resourceName = GetEventResourceName(evt_id);
            return string.IsNullOrEmpty(resourceName) ? string.Empty : Static.GetImageFilePath(Static.Icon.EventMissionBG, resourceName);
        }

        /// <summary>
        /// 各イベントのドラマのリソース名
        /// </summary>
        public static string GetEventResourceDramaName(int evt_id)
        {
            var resourceName = GetEventResourceName(evt_id);
            return string.IsNullOrEmpty(resourceName) ? string.Empty : Static.GetImageFilePath(Static.Icon.EventReadBack, resourceName);
        }

        /// <summary>
        /// 各イベントのアイテムリソース名
        /// </summary>
        public static string GetEventResourceItemName(int evt_id)
        {
            // The item image comes from the prize table, not from the event's own img.
            var prize = Context.FindPrize((int)Http.Prize.Type.Event_mission_item, evt_id);
            if (prize != null)
            {
                return Static.GetImageFilePath(Static.Icon.EventMissionItem, prize.img);
            }
            return string.Empty;
        }

        /// <summary>
        /// 各イベントのアイテムリソース名の.pngなし（アセットバンドル名は拡張子なしのため。BadgeViewで使用）
        /// </summary>
        public static string GetEventResourceItemNameWithoutExt(int evt_id)
        {   var resourceName = GetEventResourceItemName(evt_id);
            // Cuts at the last dot: "icons/item.png" becomes "icons/item", and a name without a
            // dot is returned unchanged.
            var extIndex = resourceName.LastIndexOf('.');
            if (extIndex < 0)
            {
                return resourceName;
            }
            string resourceNameWithoutExtension = resourceName.Substring(0, extIndex);
            return resourceNameWithoutExtension;            
        }
       

        /// <summary>
        /// 各イベントのアイテム画像のロード
        /// </summary>
        public static void LoadItemIcon(RawImage rimg, int evt_id)
        {
            var resourceName = GetEventResourceItemName(evt_id);
            // When no prize exists, an empty name is passed to the loader.
            ImageLoader.Request(rimg, resourceName);
        }


        /// <summary>
        /// 各イベントのアイテム名
        /// </summary>
        public static string GetItemName(int evt_id)
        {
            return Context.GetPrizeName((int)Http.Prize.Type.Event_mission_item, evt_id);
        }

        /// <summary>
        /// イベント開催期間の終了時刻（クエスト完了機能に使用）
        /// </summary>
        public static long LeftTimePeriod(int evt_id)
        {
            // Returns the end time itself, not the time remaining, and 0 for a missing event.
            var evt = Utility.GetEvent(evt_id);
            if (evt == null)
            {
                return 0;
            }

            return evt.term_end;
        }

        /// <summary>
        /// イベント開催期間が過ぎているかどうか
        /// </summary>
        public static bool IsPeriod(int evt_id)
        {
            var evt = Utility.GetEvent(evt_id);
            if (evt == null)
            {
                return false ;
            }

            // True once the client clock reaches term_end; a missing event gives false.
            var clientTime = TALVORA.Common.Time.Manager.clientTime;
            var leftTime = evt.term_end - clientTime;

            if (leftTime <= 0)
            {
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// イベント報酬受取期間の終了時刻
        /// </summary>
        public static long LeftTimeReceive(int evt_id)
        {
            var evt = Utility.GetEvent(evt_id);
            if (evt == null)
            {
                return 0;
            }

            // Returns the reward window's end time, and 0 for a missing event.
            return evt.term_reward_end;
        }

        static string GetEventResourceName(int evt_id)
        {
            var evt = GetEvent(evt_id);
            // The event's img is the base name shared by the button, logo, background and drama
            // paths.
            return evt != null ? evt.img : string.Empty;
        }
    }
}
