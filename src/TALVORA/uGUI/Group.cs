/*
 * Holds a label, layer and order for a UI group; the component disables itself on Awake and passes
 * itself to Manager when destroyed.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	public class Group : MonoBehaviour
	{
		// public
		public string label;
		public Layer layer;
		public int order = int.MinValue;

		#region override

		private void Awake()
		{
			enabled = false;
		}

		private void OnDestroy()
		{
			Manager.RemoveGroupUI(this);
		}

		#endregion
	}
}
