/*
 * Supplies Unity's unscaled frame time, so groups using this timer keep running when the time
 * scale is changed or set to zero.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.TimeAct
{
	public class UnScaleTimer : ITimer
	{
		public UnScaleTimer()
		{
		}

		public float DeltaTime()
		{
			return Time.unscaledDeltaTime;
		}
	}
}
