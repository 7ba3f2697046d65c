/*
 * Once Init finds a MeshRenderer under the given object, fades a Spine object each frame by
 * writing fade into the alpha of a white _Color through a MaterialPropertyBlock.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
	public class SpineFade : MonoBehaviour
	{
		private MeshRenderer mr;
		public float fade = 1.0f;
		private Color color = Color.white;

		/// <summary>
		/// 初期化関数
		/// </summary>
		/// <param name="spineGameObject">Spine Game object.</param>
		public void Init (GameObject spineGameObject)
		{
			mr = spineGameObject.GetComponentInChildren<MeshRenderer>();
		}

		/// <summary>
		/// 色の設定(ＭＲに)
		/// </summary>
		/// <param name="fade">Fade.</param>
		private void ChangeFade (float fade)
		{
			color.a = fade;
			ChangeColor(color);
		}

		/// <summary>
		/// 色の設定(ＭＲに)
		/// </summary>
		/// <param name="color">Color.</param>
		private void ChangeColor (Color color)
		{
			// A property block sets the color on this renderer only and leaves the shared material
			// untouched.
			MaterialPropertyBlock block = new MaterialPropertyBlock ();
			block.SetColor ("_Color", color);
			mr.SetPropertyBlock (block);
		}

		private void Update ()
		{
			if (mr != null) {
				ChangeFade (fade);
			}
		}
	}
}
