/*
 * Holds a sphere radius and draws it as a green wire sphere when selected.
 */
using UnityEngine;

namespace TALVORA.SpringBone.UnityChan
{
	public class SpringCollider : MonoBehaviour
	{
		public float radius = 0.5f;

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}
}
