/*
 * Stores the last report check time as a decimal string preference, and compares two timestamps by
 * local calendar day.
 */
using System;
using UnityEngine;

using Peltevex.Common;

namespace Peltevex.Game.Facility
{
    public class Utility
    {
        /// <summary>
        /// バトル拠点のレポート確認日時を設定
        /// </summary>
        /// <param name="date">日時</param>
        public static void SetReportDate(long date)
        {
            Static.setPrefString(Static.PrefKey.ReportDate, date.ToString());
        }

        /// <summary>
        /// バトル拠点のレポート確認日時を取得
        /// </summary>
        /// <returns>日時</returns>
        public static long GetReportDate()
        {
            string data = Static.getPrefString(Static.PrefKey.ReportDate, "0");
            long date;
            // A missing preference reads as "0", and a failed parse also leaves 0, so callers get
            // 0 when nothing usable is stored.
            Int64.TryParse(data, out date);

            return date;
        }

        // 指定された日付が同じかどうか
        public static bool IsChangeDay(long date1, long date2)
        {
            // Both values go through Context.GetLocalDateTime, so the comparison uses local year,
            // month and day, not elapsed time.
            DateTime time1 = Context.GetLocalDateTime(date1);
            DateTime time2 = Context.GetLocalDateTime(date2);

            // 違う日付ならtrueを返す
            if (time1.Year != time2.Year ||
                time1.Month != time2.Month ||
                time1.Day != time2.Day)
            {
                return true;
            }

            return false;
        }
    }


}
