/*
 * Creates the special shop button, forwards its clicks to onClick, and shows or hides a badge
 * object on request.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
	/// <summary>
	/// 右上のスペシャルショップ導線ボタン
	/// </summary>
	public class ButtonSpecialShop : MonoBehaviour
	{
		public System.Action onClick;

		[SerializeField]
		private RectTransform trs;

		[SerializeField]
		private Button btn;

		[SerializeField]
		private GameObject goBadge;

		public static ButtonSpecialShop Create(Transform root, string group)
		{
			var self = Manager.Create<ButtonSpecialShop>("Prefabs/Common/UI/button_special_shop", root, group);
			self.Setup();
			return self;
		}

		public void SetBadge(bool is_active) {
			this.goBadge.SetActive(is_active);
		}

		private void Setup()
		{
			// Resets the position to the anchor origin, whatever the prefab held.
			trs.anchoredPosition = new Vector2(0.0f, 0.0f);

			this.btn.onClick.AddListener(() =>
			{
				if (this.onClick != null)
					this.onClick();
			});

			// The badge starts hidden and stays so until SetBadge(true).
			this.goBadge.SetActive(false);
		}
	}
}
