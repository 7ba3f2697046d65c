/*
 * Creates the cover laid over a resource button once it is bought, picking the large or small
 * prefab by flag. CreateExchanged builds the same cover and, when its text is wired, replaces that
 * text with the localized shop_exchanged string.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
	/// <summary>
	/// リソース表示用ボタンの購入済みカバー
	/// </summary>
	public class ButtonResourceBought : MonoBehaviour
	{
		[SerializeField]
		private Text txt_bought;
		
		public static ButtonResourceBought Create(Transform trs, bool is_large)
		{
			var prefabPath = string.Empty;

			if (is_large) {
				prefabPath = "Prefabs/Common/UI/btn_res_l_bought";
			} else {
				prefabPath = "Prefabs/Common/UI/btn_res_s_bought";
			}

			var self = Manager.Create<ButtonResourceBought>(prefabPath, trs);
			return self;
		}

		/// <summary>
		/// 交換カバー
		/// </summary>
		/// <param name="trs"></param>
		/// <param name="is_large"></param>
		/// <returns></returns>
		public static ButtonResourceBought CreateExchanged(Transform trs, bool is_large)
		{
			var instance = Create(trs, is_large);

			// Skips the text change when Create returned null or the serialized text is unset, and
			// returns whatever Create gave.
			if ((instance != null) && (instance.txt_bought != null)) {
				instance.txt_bought.text = TALVORA.Text.Manager.GetText("shop_exchanged");
			}

			return instance;
		}
	}
}
