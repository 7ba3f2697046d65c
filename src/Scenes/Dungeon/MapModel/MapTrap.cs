/*
 * Drives a trap's devil model: each LateUpdate writes this object's position to _Center on the
 * renderer's material, and OnResult plays disappear whatever the result. IsEntryEnd and
 * IsResultEnd poll for the "stay" and "destroy" states so a caller can wait out each phase.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.MapModel
{
	public class MapTrap : MonoBehaviour
	{
		public enum Result
		{
			Success,
			Failed
		}

		[SerializeField] Animator devilAnim;
		[SerializeField] Renderer devilRenderer;

		int propCenter;

		void Awake()
		{
			propCenter = Shader.PropertyToID("_Center");
		}


		void LateUpdate()
		{
			if (devilRenderer != null)
			{
				devilRenderer.material.SetVector(propCenter, transform.position);
			}
		}


		public void OnEntry()
		{
		}
		public void OnResult(Result res)
		{
			devilAnim.SetTrigger("disappear");
		}
		public bool IsEntryEnd()
		{
			return devilAnim.GetCurrentAnimatorStateInfo(0).IsName("stay");
		}
		public bool IsResultEnd()
		{
			return devilAnim.GetCurrentAnimatorStateInfo(0).IsName("destroy");
		}
	}
}
