/*
 * Adds up the time passed to Test and returns true once it reaches the interval, then restarts
 * from zero. With an interval of 1 and steps of 0.6, the second call returns true and the 0.2
 * overshoot is dropped.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.TimeAct
{
	public class IntervalTimePredicate : ITimePredicate
	{
		private float interval_;
		private float timer_;

		public IntervalTimePredicate(float interval)
		{
			interval_ = interval;
			timer_ = 0f;
		}

		public bool Test(float time)
		{
			timer_ += time;

			if( timer_ >= interval_ )
			{
				timer_ = 0f;
				return true;
			}
			return false;
		}
	}
}
