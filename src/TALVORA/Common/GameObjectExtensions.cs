//
//	拡張メソッド	: GameObject
//
//

using UnityEngine;


namespace TALVORA.Common
{
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Sets this object's layer, then recurses into every child, active or not, covering the
		/// whole hierarchy.
		/// </summary>
		public static void SetLayerRecrusively(this GameObject self, int layer)
		{
			self.layer = layer;

			foreach (Transform child in self.transform)
			{
				child.gameObject.SetLayerRecrusively(layer);
			}
		}
	}
}
