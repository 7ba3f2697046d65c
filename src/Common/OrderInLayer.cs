using UnityEngine;

namespace Peltevex.Common {
	/// <summary>
	/// 描画順制御クラス
	/// </summary>
	[ExecuteInEditMode]
	[RequireComponent (typeof (Renderer))]
	public class OrderInLayer : MonoBehaviour {
		/// <summary>
		/// オーダー
		/// </summary>
		public int sortingOrder = 0;

		/// <summary>
		/// 描画順
		/// </summary>
		public string sortingLayerName = "Default";

		/// <summary>
		/// スタート
		/// </summary>
		void Start() {
			// Applied once at Start; changes made to the fields afterward do not reach the
			// renderer.
			Renderer renderer = GetComponent<Renderer>();
			renderer.sortingLayerName = sortingLayerName;
			renderer.sortingOrder = sortingOrder;
		}
	}
}
