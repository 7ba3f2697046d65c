/*
 * Shakes the object's local x while time accumulated since Init is between mStart and mStart +
 * mDuration. For example, Init(0.5f, 1f) shakes from 0.5 to 1.5 seconds. Time stops accumulating
 * while IsPause is set, and also when the duration is zero or less.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// オブジェクトを横に揺らすクラス
	/// </summary>
	public class Shaker : MonoBehaviour
	{

		private float mTime;

		private float mStart;

		private float mDuration;

		public bool IsPause { get; set; }

		public void Init(float start, float duration)
		{
			mTime = 0.0f;
			mStart = start;
			mDuration = duration;
		}

		private void Update()
		{
			if (IsPause)
			{
				return;
			}

			// 再生する時間がまだあるかどうか
			if ( 0 >= mDuration )
            {
				return;
			}

			mTime += Time.deltaTime;

			// 再生開始時間になってないと再生しない
			if (mTime < mStart)
			{
				return;
			}

			// 再生終了時間を過ぎていたとき再生しない
			if (mStart + mDuration < mTime)
			{
				return;
			}

			// 振動した分だけ移動
			Vector3 tPos = transform.localPosition;
			// Replaces x rather than adding to it, and x stays where the last frame inside the
			// window left it.
			tPos.x = ConditionEffect.perlin1DFlipSign(Time.time, 7.1f, transform.localPosition.x) * ConditionEffect.shakeDistance_;
			transform.localPosition = tPos;
		}
	}
}
