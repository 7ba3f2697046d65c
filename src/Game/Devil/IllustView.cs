using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;

using Peltevex.Http.Devil;

namespace Peltevex.Game.Devil {
	/// <summary>
	/// 悪魔の立ち絵. 同じGameObjectのRawImageに大悪魔画像を読み込む.
	/// </summary>
	public class IllustView : MonoBehaviour {

		[SerializeField]
		RawImage rimg = null;

		RawImage Image {
			get {
				if(rimg == null) {
					rimg = GetComponent<RawImage>();
				}
				return rimg;
			}
		}

		/// <summary>
		/// マスターデータがnullなら何も表示しない.
		/// </summary>
		public void Setup(SCBD devil) {
			if(devil == null) {
				Image.enabled = false;
				return;
			}
			Setup(devil.img);
		}

		public void Setup(string img) {
			var image = Image;
			// Hidden until loaded, so the previous illustration does not flash.
			image.enabled = false;
			ImageLoader.Request(image, Static.GetImageFilePath(Static.Icon.DevilLarge, img), _ => image.enabled = true);
		}
	}
}
