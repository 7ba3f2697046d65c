/*
 * Supplies Unity's scaled frame time, so time-scale changes slow or stop the groups that use this
 * timer.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.TimeAct
{
	public class ScaleTimer : ITimer
	{
		public ScaleTimer()
		{
		}

		public float DeltaTime()
		{
			return Time.deltaTime;
		}
	}
}
