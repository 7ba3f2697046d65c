using UnityEngine;

namespace Peltevex.Scenes.Dungeon.MapModel
{
	/// <summary>
	/// Moves this object toward the target every frame, by rate of the remaining distance.
	/// </summary>
	public class TweenToTarget : MonoBehaviour
	{
		public Transform target;

		[SerializeField] float rate = 0.2f;

		void LateUpdate()
		{
			if (target != null)
			{
				transform.position = Vector3.Lerp(transform.position, target.position, rate);
			}
		}
	}
}
