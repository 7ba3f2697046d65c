/*
 * Puts one serialized material on every MaskableGraphic under a given object, replacing each
 * graphic's own material.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	/// <summary>
	/// 子のUIにアルファマスク用のマテリアルを掛ける
	/// </summary>
	public class AlphaMask : MonoBehaviour
	{
		// local
		[SerializeField]
		private Material maskMaterial;

		/// <summary>
		/// 対象のUI( 子も含む )にマスクのマテリアルを設定
		/// </summary>
		public void Apply(GameObject target)
		{
			if (target == null || maskMaterial == null)
			{
				return;
			}
			// The true argument also reaches graphics on inactive objects, so they carry the mask
			// once shown.
			foreach (var graphic in target.GetComponentsInChildren<MaskableGraphic>(true))
			{
				graphic.material = maskMaterial;
			}
		}
	}
}
