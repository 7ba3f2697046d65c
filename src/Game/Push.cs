/*
 * Keeps local push notifications in step with stamina recovery and timers. The Update methods
 * receive server times in milliseconds, store them in seconds in PlayerPrefs through a Stamina or
 * Timer tracker, and register or cancel the matching notification. Trackers are static and created
 * only in Awake, so the Update methods do nothing before then and the parameterless Register needs
 * Awake to have run. When the app pauses every notification is registered from the stored values,
 * and when it resumes all are cancelled; each notification id is the integer value of its
 * Push.Type.
 */
using System;
using UnityEngine;
using Peltevex.Common;
using TALVORA.Common;
using TALVORA.Text;
using TALVORA.NoahPass.Pnote;
using TALVORA.Common.Time;
using Peltevex.Http.Devil;
using PrefKey = Peltevex.Common.Static.PrefKey;


namespace Peltevex.Game
{
    public class Push : MonoBehaviour
    {
        /// <summary>
        /// Values are passed as local push ids; None is skipped by both Register and Unregister.
        /// </summary>
        public enum Type
        {
            None = 0, /** 0 <この番号だけは使用不可能。登録・解除時に呼び分けをしているのでダメ> */
            Ap = 1,
            Pp = 2,
            CpFull = 3,
            DispatchComplete = 4,
            PvpRivalRematch = 5,
            Dp = 6
        }
            
        /// <summary>
        /// Recovering resource tracked in fields and mirrored in PlayerPrefs under
        /// "local_push_&lt;type&gt;_cur", "_max", "_span" and "_next"; restTime treats next as the
        /// epoch second of the next recovery and span as the seconds each further unit takes.
        /// </summary>
        class Stamina
        {
            string key;

            /// <summary>
            /// Loading constructor: the fields take the values saved by an earlier Update, or 0 for
            /// keys never written, so state survives an app restart.
            /// </summary>
            public Stamina(string type)
            {
                key = "local_push_" + type;

                _cur = cur;
                _max = max;
                _span = span;
                _next = next;
            }

            public Stamina(string type, int cur, int max, int span, int next)
            {
                key = "local_push_" + type;

                Update(cur, max, span, next);
            }

            int _cur;
            int _max;
            int _span;
            int _next;

            public int cur
            {
                get { return PlayerPrefs.GetInt(key + "_cur",0); }
            }

            public int max
            {
                get { return PlayerPrefs.GetInt(key + "_max", 0); }
            }

            public int span
            {
                get { return PlayerPrefs.GetInt(key + "_span", 0); }
            }

            public int next
            {
                get { return PlayerPrefs.GetInt(key + "_next", 0); }
            }

            /// <summary>
            /// Example: max 10, cur 7, span 300, next 1000, clock 900 gives restCnt 3, reduced to 2
            /// because next is set, so 2*300+1000-900 = 700 seconds; a full resource returns 0,
            /// which makes Register cancel.
            /// </summary>
            public int restTime
            {
                get
                {
                    if (_cur >= max)
                    {
                        return 0;
                    }
                    else
                    {
                        // clientTime is in milliseconds, so dividing by 1000 compares it in
                        // seconds with the stored values.
                        int curTime = (int)(TALVORA.Common.Time.Manager.clientTime / 1000L);
                        int restCnt = max - cur;

                        if (_next > 0)
                        {
                            restCnt--;
                        }

                        return restCnt * _span + _next - curTime;
                    }
                }
            }

            public void Update(int cur, int max, int span, int next)
            {
                _cur = cur;
                _max = max;
                _span = span;
                _next = next;

                PlayerPrefs.SetInt(key + "_cur", _cur);
                PlayerPrefs.SetInt(key + "_max", _max);
                PlayerPrefs.SetInt(key + "_span", _span);
                PlayerPrefs.SetInt(key + "_next", _next);
            }
        }

        /// <summary>
        /// One-shot target stored as an epoch second under "local_push_&lt;type&gt;_time"; restTime
        /// is the seconds left until it and turns negative once it has passed.
        /// </summary>
        class Timer
        {
            string key;

            public Timer(string type)
            {
                key = "local_push_" + type;

                _time = time;
            }

            public Timer(string type, int time)
            {
                key = "local_push_" + type;

                Update(time);
            }

            int _time;

            public int time
            {
                get { return PlayerPrefs.GetInt(key + "_time", 0); }
            }

            public int restTime
            {
                get
                {
                    int curTime = (int)(TALVORA.Common.Time.Manager.clientTime / 1000L);
                    return _time - curTime;
                }
            }

            public void Update(int time)
            {
                _time = time;

                PlayerPrefs.SetInt(key + "_time", _time);
            }
        }

        static Stamina ap;
        static Stamina pp;
        static Stamina dp;

        static Timer cpFull;
        static Timer dispatchComplete;
        static Timer rivalRematch;

        /// <summary>
        /// next arrives in milliseconds and is stored in seconds; nothing happens before Awake has
        /// created ap.
        /// </summary>
        public static void UpdateAp(int cur, int max, int span, long next)
        {
            if (ap == null)
            {
                return;
            }

            ap.Update(cur, max, span, (int)(next / 1000L));

            Register(PrefKey.PushAp, true, ap.restTime, Push.Type.Ap, "push_ap");
        }

        public static void UpdatePp(int cur, int max, int span, long next)
        {
            if (pp == null)
            {
                return;
            }

            pp.Update(cur, max, span, (int)(next / 1000L));

            Register(PrefKey.PushPp, true, pp.restTime, Push.Type.Pp, "push_pp");
        }

        public static void UpdateDp(int cur, int max, int span, long next)
        {
            if (dp == null)
            {
                return;
            }

            dp.Update(cur, max, span, (int)(next / 1000L));

            Register(PrefKey.PushDp, true, dp.restTime, Push.Type.Dp, "push_dp");
        }

        public static void UpdateCpFull(long time)
        {
            if (cpFull == null)
            {
                return;
            }

            cpFull.Update((int)(time / 1000L));

            // CpFull, dispatch and rival rematch pushes default to off when their pref was never
            // set, unlike AP, PP and DP, which default to on.
            Register(PrefKey.PushCpFull, false, cpFull.restTime, Push.Type.CpFull, "push_cp_full");
        }

        public static void UpdateDispatchComplete(long time)
        {
            if (dispatchComplete == null)
            {
                return;
            }

            dispatchComplete.Update((int)(time / 1000L));

            Register(PrefKey.PushDispatchComplete, false, dispatchComplete.restTime, Push.Type.DispatchComplete, "push_dispatch_complete");
        }

        public static void UpdateRivalRematch(long time)
        {
            if (rivalRematch == null)
            {
                return;
            }

            rivalRematch.Update((int)(time / 1000L));

            Register(PrefKey.PushPvpRivalRematch, false, rivalRematch.restTime, Push.Type.PvpRivalRematch, "push_pvp_rival_rematch");
        }

        /// <summary>
        /// Schedules at DateTime.Now plus time seconds only when the pref (default
        /// prefDefaultValue) is on and time is positive; otherwise the pending push of that type is
        /// cancelled, so turning a setting off or reaching a full or past state clears it.
        /// </summary>
        public static void Register(PrefKey prefKey, bool prefDefaultValue, int time, Push.Type type, string localizeKey)
        {
            // 安全策でガード
            if (type == Type.None)
            {
                return;
            }

            if (Static.getPrefBool(prefKey, prefDefaultValue))
            {
                if (time > 0)
                {
                    Singleton<TALVORA.NoahPass.Pnote.Manager>.Instance.RegisterLocalPush((int)type, TALVORA.Text.Manager.GetText(localizeKey), System.DateTime.Now.AddSeconds(time));
                }
                else
                {
                    Unregister(type);
                }
            }
            else
            {
                Unregister(type);
            }
        }

        /// <summary>
        /// Reschedules all six pushes from the stored tracker state; every tracker must exist.
        /// </summary>
        public static void Register()
        {
            Register(PrefKey.PushAp, true, ap.restTime, Push.Type.Ap, "push_ap");
            Register(PrefKey.PushPp, true, pp.restTime, Push.Type.Pp, "push_pp");
            Register(PrefKey.PushDp, true, dp.restTime, Push.Type.Dp, "push_dp");
            Register(PrefKey.PushCpFull, false, cpFull.restTime, Push.Type.CpFull, "push_cp_full");
            Register(PrefKey.PushDispatchComplete, false, dispatchComplete.restTime, Push.Type.DispatchComplete, "push_dispatch_complete");
            Register(PrefKey.PushPvpRivalRematch, false, rivalRematch.restTime, Push.Type.PvpRivalRematch, "push_pvp_rival_rematch");
        }

        public static void Unregister(Push.Type type)
        {
            // 安全策でガード
            if (type == Type.None)
            {
                return;
            }
            Singleton<TALVORA.NoahPass.Pnote.Manager>.Instance.UnregisterLocalPush((int)type);
        }

        /// <summary>
        /// Iterates every enum value, including None, which the single-type overload skips.
        /// </summary>
        public static void Unregister()
        {
            foreach (Push.Type type in System.Enum.GetValues(typeof(Push.Type)))
            {
                Unregister(type);
			}
		}

        /// <summary>
        /// The type strings become PlayerPrefs keys, e.g. "dsp_comp" gives
        /// "local_push_dsp_comp_time"; the loading constructors pick up values saved in earlier
        /// sessions.
        /// </summary>
        void Awake()
        {
            ap = new Stamina("ap");
            pp = new Stamina("pp");
            dp = new Stamina("dp");
            cpFull = new Timer("cp_full");
            dispatchComplete = new Timer("dsp_comp");
            rivalRematch = new Timer("rival");
        }

        /// <summary>
        /// Pausing schedules everything and resuming cancels everything, so notifications exist
        /// only while the app is in the background.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if(pauseStatus)
            {
                Register();
            }
            else
            {
                Unregister();
            }
        }
    }
}
