namespace Peltevex.Common {
	using UnityEngine;

	/// <summary>
	/// カウントアップ機能
	/// </summary>
	public class CountUp : MonoBehaviour {

		/// <summary> 経過行動発行 </summary>
		public System.Action<int> onChanged;
		/// <summary> 変化完了発行 </summary>
		public System.Action<int> onEnd;

		// 開始値
		private int startValue;
		// 目標値
		private int targetValue;
		// かかる時間
		private float changeTime;
		// 現在値
		private int nowValue;
		// 経過時間
		private float nowTime;
		// 目標値に達したか
		private bool endFlag;


		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		public void Setup(int current, int target, float time){
			// A negative time keeps the previous duration, so the overloads that pass -1 reuse the
			// last changeTime (0 on a fresh component).
			startValue = current;
			targetValue = target;
			if (time >= 0.0f) {
				changeTime = time;
			}
			nowValue = startValue;
			nowTime = 0.0f;
			endFlag = false;
			// Reports the start value at once, so a listener can show it before the first Update.
			OnChanged();
		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		public void Setup(int current, int target){
			Setup (current, target, -1.0f);
		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		public void Setup(int current){
			// Start and target are the same, so the value stays put until SetTarget moves it.
			Setup (current, current, -1.0f);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		/// <param name="changed">Changed callback.</param>
		public void Setup(int current, int target, float time, System.Action<int> changed){
			onChanged = changed;
			Setup (current, target, time);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="time">Time.</param>
		/// <param name="changed">Changed callback.</param>
		/// <param name="ended">Ended callback.</param>
		public void Setup(int current, float time, System.Action<int> changed, System.Action<int> ended){
			onChanged = changed;
			onEnd = ended;
			Setup (current, current, time);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		/// <param name="changed">Changed callback.</param>
		/// <param name="ended">Ended callback.</param>
		public void Setup(int current, int target, float time, System.Action<int> changed, System.Action<int> ended){
			onChanged = changed;
			onEnd = ended;
			Setup (current, target, time);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="time">Time.</param>
		/// <param name="changed">Changed callback.</param>
		public void Setup(int current, float time, System.Action<int> changed){
			onChanged = changed;
			Setup (current, current, time);
		}


		/// <summary>
		/// 目標値再設定.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		public void SetTarget(int target, float time = -1.0f){
			targetValue = target;
			if (time >= 0.0f) {
				changeTime = time;
			}
			// Restarts from the value shown now, not the first start value, so a retarget during a
			// change carries on from where the count is.
			startValue = nowValue;
			nowTime = 0.0f;
			endFlag = false;
		}

		/// <summary>
		/// 経過情報発行
		/// </summary>
		private void OnChanged(){
			if (onChanged != null) {
				onChanged(nowValue);
			}
		}

		/// <summary>
		/// 終了情報発行
		/// </summary>
		private void OnEnd(){
			if (onEnd != null) {
				onEnd(nowValue);
			}
		}


		// Use this for initialization
		void Awake () {
		}
		
		// Update is called once per frame
		void Update () {
			// When nowTime equals changeTime and endFlag is set the change is finished and nothing
			// more runs. With a zero duration, the first Update jumps to the target and raises
			// onEnd.
			if (nowTime == changeTime && endFlag) {
				return;
			}
			bool changeEnd = false;
			if (nowTime <= changeTime) {
				nowTime += Time.deltaTime;
				if (nowTime >= changeTime) {
					nowTime = changeTime;
					// endFlag makes onEnd fire only once per Setup or SetTarget.
					if (endFlag == false) {
						endFlag = true;
						changeEnd = true;
					}
				}
			}
			int newValue = 0;
			if (nowTime >= changeTime) {
				newValue = targetValue;
			} else if (changeTime > 0.0f) {
				// Example: 100 to 200 over 2s, at 0.5s gives 100*0.25=25, so 125. The int cast
				// truncates toward zero, so 200 to 100 at 0.5s gives -25, so 175.
				float value = ((float)targetValue - (float)startValue) * (nowTime / changeTime);
				newValue = (int)value + startValue;
			} else {
				newValue = 0;
			}
			// Only a changed integer is reported, so listeners are not called on frames where the
			// shown number stays the same.
			if (nowValue != newValue) {
				nowValue = newValue;
				OnChanged();
			}
			// 変化終了
			if (changeEnd) {
				OnEnd();
			}
		}
	}
}
