/*
 * Keeps three recoverable point pools of Model.User (ap, pp, dp) counting on the client. Only one
 * instance survives Awake; it schedules Calc one second after Start, and Calc reschedules itself
 * every second. On each tick Calc runs _Calc once per pool. _Calc advances the stored recovery
 * timestamp, writes gained points through the Model setters, and publishes the time left until the
 * pool is full through the static properties and change callbacks.
 */
namespace Peltevex.Game {
	using UnityEngine;
	using Peltevex.Game.PlayerInfo;
	using Peltevex.Http.User;
	using Time = TALVORA.Common.Time;


	/// <summary>
	/// スタミナ回復タイマー
	/// </summary>
	public class StaminaTimer : MonoBehaviour {

		//--
		private static StaminaTimer instance = null;

        /// <summary>
        /// アクセス用
        /// </summary>
        public static System.Action<long> onChangedRestTimeAp;
        public static System.Action<long> onChangedRestTimePp;
        public static System.Action<long> onChangedRestTimeDp;

        private static long restTimeAp = 0;
        public static long RestTimeAp {
            get { return restTimeAp; }
        }
        private static long restTimePp = 0;
        public static long RestTimePp {
            get { return restTimePp; }
        }
        private static long restTimeDp = 0;
        public static long RestTimeDp {
            get { return restTimeDp; }
        }

        /// <summary>
        /// Calc reschedules itself even when there is no user yet, so ticking picks up as soon as
        /// Model.User is set.
        /// </summary>
        void Calc() {



            SCUser user = Model.User;

			if (user != null)
			{

                long now = Time.Manager.clientTime;


                // Each recovery span is the pool's *_spn value multiplied by 1000; the user's
                // *_rec_ts fields are passed by ref and updated in place.
                _Calc(user.ap, user.apmx, ref user.ap_rec_ts, ref StaminaTimer.restTimeAp, now, user.ap_spn * 1000,Model.SetAp,onChangedRestTimeAp);
                _Calc(user.pp, user.ppmx, ref user.pp_rec_ts, ref StaminaTimer.restTimePp, now, user.pp_spn * 1000,Model.SetPp,onChangedRestTimePp);
                _Calc(user.dp, user.dpmx, ref user.dp_rec_ts, ref StaminaTimer.restTimeDp, now, user.dp_spn * 1000,Model.SetDp,onChangedRestTimeDp);



            }
			base.Invoke("Calc", 1);
		}

        void  _Calc(int pt, int max,ref long next, ref long rest, long now,int span, System.Action<int> set, System.Action<long> changed) {

            //現在のポイントが上限以下なら
            if (pt < max) {

                int oldpt = pt;
                long oldrest = rest;

                //次の回復時間が無ければ
                if (next == 0) {
                    //初回なので基準に次の回復時間を算出する
                    next = now + span;
                }

                //ポイントが上限に達しているか時間がなくなるまでループ
                long diff = (next - now);
                // Catches up on every elapsed span at once. With pt 3, max 5, next 2500 before now
                // and span 1000, next moves to 1500 and then 500 before now, pt reaches 5 and the
                // loop stops; next and rest then both become 0.
                while (diff <= 0) {
                    //次の回復時間を求める
                    next += span;
                    diff = next - now;
                    //回復
                    pt++;
                    if (pt >= max) {
                        break;
                    }
                }

                //まだポイントが上限が未満ならば
                int rcv = max - pt;
                if (rcv <= 0)
                {
                    //上限に達した
                    next = 0;
                    rest = 0;
                }
                else
                {
                    //時間カウントを再計算
                    rest = (next - now);
                    // rest is the time until the pool is full, not until the next point: with rcv
                    // 3 and next 300 ahead it is 300 + 2 * 1000 = 2300.
                    if (rcv - 1 > 0)
                    {
                        //次の回復時間を超えているなら残りポイントを加算
                        rest += (rcv - 1) * span;
                    }
                }

                if (pt != oldpt)
                { //ポイント更新
                    set(pt);
                }
                if (rest != oldrest && changed != null)
                {
                    changed(rest);
                }

            }
            else
            { //上限時
                // At or above max the timestamp is cleared and rest is forced to 0; the callback
                // fires only if rest was nonzero before.
                long oldrest = rest;
                //次の回復時間はサーバーから来る値を信用する
                //現在0だとすると意味が無い
                next = 0;
                //上限値に達している
                rest = 0;
                if(rest != oldrest && changed != null) {
                    changed(rest);
                }

            }

        }

		//--

		/// <summary>
		/// インスタンス生成直後
		/// </summary>
		void Awake() {
			if (instance != null) {
				// Destroy(this) removes only this component, so the first instance stays the only
				// one ticking.
				Destroy(this);
				return;
			}
			instance = this;
		}


		/// <summary>
		/// 最初のフレームの更新が始まる直前
		/// </summary>
		void Start() {
			this.Invoke("Calc", 1);
		}
	}
}
