/*
 * Runs once at Start: it resets Manager with this transform and camera, resets TextManager with
 * the inspector's icons and colors, then destroys itself.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	public class Initializer : MonoBehaviour
	{
		// local
		[SerializeField]
		private Camera cam;
		[SerializeField]
		private Icon[] iconArray;
		[SerializeField]
		private TextManager.Color[] colorArray;
		#region override

		private void Start()
		{
			Manager.Terminate();
			Manager.Initialize(transform, cam);
			TextManager.Terminate();
			TextManager.Initialize(iconArray, colorArray);
			Destroy(this);
		}

		#endregion
	}
}
