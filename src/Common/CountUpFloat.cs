namespace Peltevex.Common {
	using UnityEngine;

	/// <summary>
	/// カウントアップ機能
	/// </summary>
	public class CountUpFloat {
		/// <summary> 経過行動発行 </summary>
		public System.Action<float> onChanged;
		/// <summary> 変化完了発行 </summary>
		public System.Action<float> onEnd;

		// 開始値
		private float startValue;
		// 目標値
		private float targetValue;
		// かかる時間
		private float changeTime;
		// 現在値
		private float nowValue;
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
		public void Setup(float current, float target, float time){
			// This class is not a MonoBehaviour, so its Update runs only when the owner calls it
			// each frame.
			startValue = current;
			targetValue = target;
			// A negative time keeps the previous duration, so the overloads that pass -1 reuse the
			// last changeTime (0 on a new instance).
			if (time >= 0.0f) {
				changeTime = time;
			}
			nowValue = startValue;
			nowTime = 0.0f;
			endFlag = false;
			// Reports the start value at once, before any Update.
			OnChanged();
		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		public void Setup(float current, float target){
			Setup (current, target, -1.0f);
		}
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		public void Setup(float current){
			Setup (current, current, -1.0f);
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="current">Current.</param>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		/// <param name="changed">Changed callback.</param>
		public void Setup(float current, float target, float time, System.Action<float> changed){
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
		public void Setup(float current, float time, System.Action<float> changed, System.Action<float> ended){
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
		public void Setup(float current, float target, float time, System.Action<float> changed, System.Action<float> ended){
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
		public void Setup(float current, float time, System.Action<float> changed){
			onChanged = changed;
			Setup (current, current, time);
		}
		
		
		/// <summary>
		/// 目標値再設定.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="time">Time.</param>
		public void SetTarget(float target, float time = -1.0f){
			targetValue = target;
			if (time >= 0.0f) {
				changeTime = time;
			}
			// Continues from the current value, so a retarget during a change does not jump back
			// to the old start.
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
		public void Update () {
			// Finished once nowTime equals changeTime and endFlag is set. With a zero duration the
			// first Update jumps to the target and raises onEnd.
			if (nowTime == changeTime && endFlag) {
				return;
			}
			bool changeEnd = false;
			if (nowTime <= changeTime) {
				nowTime += Time.deltaTime;
				if (nowTime >= changeTime) {
					nowTime = changeTime;
					// endFlag limits onEnd to once per Setup or SetTarget.
					if (endFlag == false) {
						endFlag = true;
						changeEnd = true;
					}
				}
			}
			float newValue = 0.0f;
			if (nowTime >= changeTime) {
				newValue = targetValue;
			} else if (changeTime > 0.0f) {
				// Example: 0 to 1 over 0.5s, at 0.1s gives 1*0.2 = 0.2.
				float value = (targetValue - startValue) * (nowTime / changeTime);
				newValue = value + startValue;
			} else {
				newValue = 0.0f;
			}
			// Exact float compare, so any change at all is reported.
			if (nowValue != newValue) {
				nowValue = newValue;
				OnChanged();
			}
			// 変化終了
			if (changeEnd) {
				// onEnd follows the final onChanged, so the end handler sees the target value.
				OnEnd();
			}
		}
	}
}
