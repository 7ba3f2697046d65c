/*
 * Applies an AlphaMask to this GameObject; Apply does nothing while no mask is set or found.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	public class AlphaMaskItem : MonoBehaviour
	{
		// local
		[SerializeField]
		private AlphaMask alphaMask;

		public void SetAlphaMask(AlphaMask alphaMask)
		{
			this.alphaMask = alphaMask;
		}

		public void Apply()
		{
			if (alphaMask == null)
			{
				return;
			}
			alphaMask.Apply(gameObject);
		}

		void Start()
		{
			// Start falls back to the nearest AlphaMask on this object or its ancestors.
			if (alphaMask == null)
			{
				alphaMask = transform.GetComponentInParent<AlphaMask>();
			}
			Apply();
		}
	}
}
