/*
 * Counts down to an absolute time measured against the client clock, switching to a day display
 * when it is enabled and Static reports at least a day remaining. Setup stores the target, or 0 if
 * it has already passed. Update recomputes the remaining time each frame and calls onTimeout once
 * when it runs out, then stops. It can cap the shown value at maxClamp. When large is set,
 * crossing a threshold from the table calls onLimitTime and plays a grow tween.
 */
using System;
using System.Collections;
using TALVORA.Common;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Game
{
	public class RestTimeView : MonoBehaviour
	{
		[SerializeField]
		private Text txtTime = null;

		[SerializeField]
		private Text txtDay = null;

		/// <summary>
		/// タイムアウト時のコールバック.
		/// </summary>
		public Action onTimeout;
		public Action<long> onLimitTime;

		/// <summary>
		/// Target time; 0 means stopped, and Update then returns at once.
		/// </summary>
		long time = 0;
		bool large = false;
		long restTimeLast = 0;
		long [] restTimeLimitTbl = null;
		bool isDay = true;
		long max_clamp = -1;
		public void Setup (long time, long[] restTimeLimitTbl = null, bool largeFlag = false, long maxClamp = -1L, Static.TimeFormat timeFormat = Static.TimeFormat.HHMMSS)
		{
			this.time = time;
			long t = time - TALVORA.Common.Time.Manager.clientTime;
			// A target already in the past is stored as 0, so onTimeout never fires for it.
			if (t < 0) {
				this.time = 0;
			}
			this.restTimeLimitTbl = restTimeLimitTbl;
			this.large = largeFlag;
			this.max_clamp = maxClamp;
			this.timeFormat = timeFormat;
		}

		Static.TimeFormat timeFormat = Static.TimeFormat.HHMMSS;
		public void EnableDay(bool isDay = true)
		{
			this.isDay = isDay;
		}

		Static.TimeFormat dayFormat = Static.TimeFormat.D;

		/// <summary>
		/// 巨大化.
		/// </summary>
		void MakeLarge()
		{
			StartCoroutine(LargeProc());
		}

		IEnumerator LargeProc()
		{
			// Grows to double size while moving 100 units left over 0.5 s, holds until 1 s, then
			// returns over the next 0.5 s.
			float dulation = 0.5f;
			float scale = 2f;
			Vector3 orgPos = transform.localPosition;
			Vector3 movePos = orgPos + new Vector3(-100f,0f,0f);
			uTools.uTweenScale.Begin(gameObject, Vector3.one, Vector3.one * scale, dulation);
			uTools.uTweenPosition.Begin(gameObject, orgPos, movePos, dulation);
			yield return new WaitForSeconds(1.0f);
			uTools.uTweenScale.Begin(gameObject, Vector3.one * scale, Vector3.one, dulation);
			uTools.uTweenPosition.Begin(gameObject, movePos, orgPos, dulation);
			yield return new WaitForSeconds(1.0f);
		}

		void Update ()
		{
			if (time == 0) {
				return;
			}

			long t = time - TALVORA.Common.Time.Manager.clientTime;
			if (t < 0) {
				// The timeout frame still draws zero once; zeroing time then stops later updates.
				t = 0;
				time = 0;
				if (onTimeout != null) {
					onTimeout();
				}
			}
			// E.g. maxClamp 3600 with 7200 left shows 3600; a value of 0 or less turns the cap
			// off.
			if ( max_clamp > 0 && max_clamp < t)
			{
				t = max_clamp;
			}

			if (isDay && txtDay != null && Static.IsRestTimeOneDay(t)) {
				txtTime.text = string.Empty;
				txtDay.text = Static.RestTimeToString(t, dayFormat);
			} else {
				if (txtDay != null) {
					txtDay.text = string.Empty;
				}
				txtTime.text = Static.RestTimeToString(t, timeFormat);
			}

			if (large && restTimeLimitTbl != null) {
				foreach (long limit in restTimeLimitTbl) {
					// A threshold fires when the time drops below it since the last frame, e.g.
					// limit 60, last 61, now 59; restTimeLast starts at 0, so the first frame
					// never fires, and break allows only one threshold per frame.
					if (t < limit && limit <= restTimeLast) {
						if (onLimitTime != null) {
							onLimitTime(limit);
						}
						MakeLarge();
						break;
					}
				}
				restTimeLast = t;
			}
		}
	}
}
