/*
 * Builds a resource button that shows a label and a value, colors the value by resource kind and
 * routes clicks by an enabled flag. Create picks the small or large prefab, and Setup fills the
 * text, color, callbacks and sound once. SetGrayScale flips the flag, so a grayed button still
 * takes clicks but sends them to onInvalied instead of onClick. SetColor remembers the kind, which
 * SetTextValueWithIcon later uses to pick an icon. SetBought lays a purchased cover over the
 * button and creates it on first use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Common.UI
{
	/// <summary>
	/// リソース表示用ボタン
	/// </summary>
	public class ButtonResource : MonoBehaviour
	{
		public Action onClick;
		public Action onInvalied;

		[SerializeField]
		private Button btn;
		[SerializeField]
		private ButtonSE btnSe;
		[SerializeField]
		private Text txtLabel;
        [SerializeField]
		private TALVORA.uGUI.TextWithRawImage txtValue;
		[SerializeField]
		private Transform trs_bought;
		[SerializeField]
		private Color TextColorNormal = Color.white;
		[SerializeField]
		private Color TextColorGold = Color.white;
		[SerializeField]
		private Color TextColorMag = Color.white;
		[SerializeField]
		private Color TextColorCP = Color.white;
        [SerializeField]
        private Color textColorFame = Color.white;
        [SerializeField]
        private Color textColorPvpPoint = Color.white;
        [SerializeField]
        private Color textColorMoney = Color.white;
        [SerializeField]
        private Color textColorAP = Color.white;
        [SerializeField]
        private Color textColorTicket = Color.white;

		/// <summary>
		/// Holds the last kind passed to SetColor. SetTextValueWithIcon reads it, so setting
		/// ColorIdx later changes which icon that method adds.
		/// </summary>
		private TextColor colorIdx_;

		[SerializeField]
		private Color titleColorMain = Color.white;

		[SerializeField]
		private Color titleColorGray = Color.white;

		[SerializeField]
		private Material matGray;
		[SerializeField]
		private Material matNorm;
		[SerializeField]
		private Animator btn_anim;

		/// <summary>
		/// Stored by Setup and read only by SetBought to choose the large or small cover prefab.
		/// </summary>
		private Size btn_size;

		/// <summary>
		/// Decides which callback a click reaches; only SetGrayScale changes it.
		/// </summary>
		private bool is_enable = true;

		/// <summary>
		/// Created on the first SetBought call and reused afterwards.
		/// </summary>
		private ButtonResourceBought bought_cover;


		public enum Size {
			Small,
			Large,
		}

		public enum TextColor {
			Normal,
			Gold,
			Mag,
			CP,
            Fame,
            PvpPoint,
            Money,
            AP,
            Ticket,
        }

        // ゲッター/セッター

		public string TextLabel {
			get { return this.txtLabel.text; }
			set { this.txtLabel.text = value; }
		}

		public string TextValue {
			get { return this.txtValue.text; }
			set { TALVORA.uGUI.TextManager.SetTextRaw(this.txtValue, value); }
		}

		/// <summary>
		/// Write-only: setting it recolors the value text and updates the remembered kind.
		/// </summary>
		public TextColor ColorIdx {
			set { this.SetColor(value); }
		}

		public Button Btn
		{
			get { return btn; }
		}

		// 生成・関連付け

		public static ButtonResource Create(string label, string value, TextColor colorIdx, Action click = null, Action invalied = null,Transform root = null, string group = null, Size btn_size = Size.Small,
            SE.Cue cue = SE.Cue.DecideNormal)
		{
			string prefabPath = string.Empty;

			// Any size other than Large falls to the small prefab through the default label.
			switch (btn_size) {
				case Size.Small:
				default:
					prefabPath = "Prefabs/Common/UI/btn_res_s";

					break;
				case Size.Large:
					prefabPath = "Prefabs/Common/UI/btn_res_l";

					break;
			} // switch (btn_size)

            var self = Manager.Create<ButtonResource>(prefabPath, root, group);
			self.Setup(label, value, colorIdx, btn_size, click, invalied,cue);
			return self;
		}

		public void SetGrayScale(bool isGrayScale) 
		{
			// Only the image material and the label color change. The Button stays interactable,
			// so clicks still arrive and go to onInvalied.
			this.Btn.image.material = isGrayScale? matGray : matNorm;

			this.is_enable = !isGrayScale;

			if (is_enable) {
				this.txtLabel.color = titleColorMain;
			} else {
				this.txtLabel.color = titleColorGray;
			}
		}

		public void SetTextValueWithIcon(string num) {
			string iconText = GetTextColorToIconName(this.colorIdx_);

			// Kinds without an icon pass the number through unchanged. For example, Gold with 100
			// becomes the game_icon_num text filled with item_ic_gold and 100.
			if (string.IsNullOrEmpty(iconText)) {
				this.TextValue = num;
			} else {
				this.TextValue = TALVORA.Text.Manager.GetText("game_icon_num", iconText, num);
			}
		}

		public string GetTextColorToIconName(TextColor colorIdx) {
			var iconName = string.Empty;

			// Normal, Money, AP and Ticket return an empty string, which SetTextValueWithIcon
			// treats as no icon.
			switch (colorIdx)
			{
				case TextColor.Normal:
					break;
                case TextColor.Gold:
					iconName = "item_ic_gold";
					break;
                case TextColor.Mag:
					iconName = "item_ic_magnetite";
					break;
                case TextColor.CP:
					iconName = "item_ic_cp";
					break;
                case TextColor.Fame:
                    iconName = "item_ic_fame";
					break;
                case TextColor.PvpPoint:
					iconName = "item_ic_warresult";
					break;
                case TextColor.Money:
					break;
                case TextColor.AP:
					break;
                case TextColor.Ticket:
					break;
			}

			return iconName;
		}

		/// <summary>
		/// 購入カバー
		/// </summary>
		/// <param name="is_active"></param>
		public void SetBought(bool is_active, bool isExchange = false)
		{
			// isExchange only matters when the cover does not exist yet; later calls reuse the
			// first cover whatever they pass.
			if (this.bought_cover == null) {
				if (isExchange) {
					this.bought_cover = ButtonResourceBought.CreateExchanged(this.trs_bought, this.btn_size == Size.Large);
				} else {
					this.bought_cover = ButtonResourceBought.Create(this.trs_bought, this.btn_size == Size.Large);
				}
			}

			this.bought_cover.gameObject.SetActive(is_active);
			// The button animator is stopped while the cover shows and resumed when it is hidden.
			this.btn_anim.enabled = !is_active;
		}

		private void Setup(string label, string value, TextColor colorIdx, Size btn_size, Action click, Action invalied, SE.Cue cue)
		{
			this.txtLabel.text = label;
			this.txtLabel.color = titleColorMain;

			this.btn_size = btn_size;

			TALVORA.uGUI.TextManager.SetTextRaw(this.txtValue, value);
			this.SetColor(colorIdx);

			this.onClick = click;
			this.onInvalied = invalied;

			// The flag and both callbacks are read at click time, so SetGrayScale and later field
			// changes take effect on the next click.
			this.btn.onClick.AddListener(() =>
			{
				if (this.is_enable)
				{
					if (this.onClick != null)
						this.onClick();
				}
				else
				{
					if (this.onInvalied != null)
						this.onInvalied();
				}
			});
			
			this.btnSe.SetCue(cue);
		}

		// カラー演出設定
		private void SetColor(TextColor colorIdx)
		{
			this.colorIdx_ = colorIdx;

			// Starts as white, but every TextColor value has its own case and replaces it with the
			// matching serialized color.
			var color = Color.white;
			switch (colorIdx)
			{
				case TextColor.Normal:
					color = this.TextColorNormal;
					break;
                case TextColor.Gold:
					color = this.TextColorGold;
					break;
                case TextColor.Mag:
					color = this.TextColorMag;
					break;
                case TextColor.CP:
					color = this.TextColorCP;
                    break;
                case TextColor.Fame:
                    color = this.textColorFame;
                    break;
                case TextColor.PvpPoint:
                    color = this.textColorPvpPoint;
                    break;
                case TextColor.Money:
                    color = this.textColorMoney;
                    break;
                case TextColor.AP:
                    color = this.textColorAP;
                    break;
                case TextColor.Ticket:
                    color = this.textColorTicket;
                    break;
            }
			this.txtValue.color = color;
		}
	}
}
