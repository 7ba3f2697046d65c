/*
 * Builds one shop product card from an SCProductItem. Create instantiates the prefab and calls
 * Setup, which makes a ButtonResource wired to onClick and then calls Refresh. Refresh fills the
 * image, texts, button label, colour and price, and decides whether the button is shown as bought,
 * greyed or normal. It also replaces the tag badge. The button callbacks read the item field when
 * clicked, so a later Refresh changes the item they report. Virtual helpers map the price type to
 * a title, text colour, player balance and shortage message.
 */
namespace Peltevex.Game.Shop {
	using Common;
	using Common.UI;
	using Http.Shop;
	using TALVORA.uGUI;
	using UnityEngine;
	using UnityEngine.UI;

	public class ItemView : MonoBehaviour {
		public System.Action<SCProductItem> onClick;
		[SerializeField] private Animator anim;
		[SerializeField] private Transform tag_root;
		[SerializeField] private Transform trsBtnRoot;
		[SerializeField] private RawImage rimg;
		[SerializeField] private Text txtName;
		[SerializeField] private Text txtDesc;
		[SerializeField] private Text txtLimitDesc;
		[SerializeField] private Image img;

		[SerializeField] private Color clr_normal_base = Color.black;
		[SerializeField] private Color clr_normal_name = Color.black;
		[SerializeField] private Color clr_limit_base = Color.black;
		[SerializeField] private Color clr_limit_name = Color.black;

		private TagView tag_view;

		/// <summary>
		/// Passed to every SetBought call in Refresh. Create already runs Refresh through Setup, so
		/// a value set after Create only takes effect on the next Refresh.
		/// </summary>
		public bool IsExchange { get; set; }

		/// <summary>
		/// Last data given to Setup or Refresh; the button callbacks read this field at click time
		/// rather than capturing it.
		/// </summary>
		private SCProductItem item;

		public static ItemView Create (SCProductItem item_data, Transform root) {
			var go = Sys.UI.Manager.Create<ItemView>("Prefabs/Shop/shop_item", root);
			go.Setup(item_data);
			return go;
		}

		/// <summary>
		/// Created in Setup; Refresh uses it without a null check, so Setup must have run before
		/// Refresh is called directly.
		/// </summary>
		protected ButtonResource btn;

		/// <summary>
		/// May be called repeatedly on the same view: it overwrites item, replays the entry
		/// animation and resets every visual it touches.
		/// </summary>
		public virtual void Refresh (SCProductItem item_data) {
			this.item = item_data;
			this.anim.SetTrigger("entry");

			// Stays empty when prizes is null, and is still passed to ImageLoader.
			var image_path = string.Empty;

			if (item_data.prizes != null) {
				// A single prize with no daily prize shows that prize's own image from
				// Context.PrizeToString. Any other case uses the pack icon named by item_data.img;
				// for example, three prizes, or one prize plus a daily prize.
				if (item_data.prizes.Length == 1 && item_data.daily_prize == null) {
					string category;
					string name;
					Context.PrizeToString(item_data.prizes[0], out category, out image_path, out name);
				} else {
					image_path = Static.GetImageFilePath(Static.Icon.PackIcon, item_data.img);
				}
			}

			ImageLoader.Request(this.rimg, image_path);

			this.txtName.text = item_data.name;
			this.txtDesc.text = item_data.desc;


			// The limit text is cleared for unlimited items so that a reused view does not keep an
			// earlier item's text.
			if (item_data.is_buy_limit) {
				this.SetLimitText(item_data);
			}
			else {
				this.txtLimitDesc.text = string.Empty;
			}
			
			this.btn.TextLabel = this.GetButtonTitle(item_data);
			this.btn.ColorIdx = this.GetResourceTextColor(item_data);
			this.btn.TextValue = this.GetButtonValue(item_data);

			this.SetResourceIcon(item_data);

			var now_resource_value = this.GetResourceValue(item_data);

			// Reset to not bought first because the view may be refreshed with different data.
			this.btn.SetBought(false, IsExchange);
			// A limited item whose now_buy_num has reached limit_buy_num is marked bought; in that
			// case SetGrayScale is not called in this pass. AppStore and CP prices are never
			// greyed. Other currencies grey out when the balance is below the price; for example,
			// a Gold price of 500 with 300 mc gives SetGrayScale(true).
			if (item_data.price_type == (int)Static.PriceType.AppStore) {
				if (item_data.is_buy_limit) {
					if (item_data.now_buy_num >= item_data.limit_buy_num) {
						this.btn.SetBought(true, IsExchange);
					} else {
						this.btn.SetGrayScale(false);
					}
				} else {
					this.btn.SetGrayScale(false);
				}
			} else {
				if (item_data.is_buy_limit) {
					if (item_data.now_buy_num >= item_data.limit_buy_num) {
						this.btn.SetBought(true, IsExchange);
					} else {
						if (item_data.price_type == (int)Static.PriceType.CP) {
							this.btn.SetGrayScale(false);
						} else {
							this.btn.SetGrayScale(now_resource_value < item_data.price);
						}
					}
				} else {
					if (item_data.price_type == (int)Static.PriceType.CP) {
						this.btn.SetGrayScale(false);
					} else {
						this.btn.SetGrayScale(now_resource_value < item_data.price);
					}
				}
			}

			// Drop the previous tag first so that repeated Refresh calls do not stack badges.
			if (this.tag_view != null) {
				this.tag_view.Delete();
				this.tag_view = null;
			}

			// Colours are reset to normal and then switched to the limit colours for EndTime or
			// Limit tags. Both steps happen only when img is assigned.
			if (this.img != null) {
				this.txtName.color = this.clr_normal_name;
				this.img.color = this.clr_normal_base;
			}
			if (item_data.tag_type != (int)Static.TagType.Empty) {
				// TagView.Create returns null for tag types it does not handle, which leaves
				// tag_view null.
				this.tag_view = TagView.Create(item_data.tag_type, item_data.is_bought, this.tag_root);
				if (item_data.tag_type == (int)Static.TagType.EndTime ||
				    item_data.tag_type == (int)Static.TagType.Limit) {
					if (this.img != null) {
						this.txtName.color = this.clr_limit_name;
						this.img.color = this.clr_limit_base;
					}
				}
			}
		}

		/// <summary>
		/// Any previous button is destroyed before a new one is made, so Setup can run again on the
		/// same view.
		/// </summary>
		protected void Setup (SCProductItem item_data) {
			this.item = item_data;

			if (this.btn != null) {
				Destroy(this.btn.gameObject);
				this.btn = null;
			}
			// The first callback always forwards the current item to onClick.
			this.btn = ButtonResource.Create(null, null, ButtonResource.TextColor.Normal, () => {
				if (this.onClick != null) {
					this.onClick(this.item);
				}
			}, () => {
				// The second callback forwards only items with more than one prize. Otherwise it
				// shows the shortage message, built from the item_data captured when Setup ran.
				if (this.item.prizes != null && this.item.prizes.Length > 1) {
					if (this.onClick != null) {
						this.onClick(this.item);
					}
				} else {
					Common.UI.FlyText.View.Add(GetFlyText(item_data));
				}
			}, this.trsBtnRoot, null, ButtonResource.Size.Small);

			this.Refresh(this.item);
		}

		/// <summary>
		/// Builds the purchase-limit line from reset_type. An unlisted reset_type leaves the text
		/// empty, apart from the next-reset line below.
		/// </summary>
		protected virtual void SetLimitText (SCProductItem item_data) {
			var text = string.Empty;
			switch ((Static.LimitResetType)item_data.reset_type) {
				case Static.LimitResetType.None: {
					// Shows remaining purchases clamped at zero; for example, limit 3 with 5
					// bought shows 0 rather than -2.
					var restriction = item_data.limit_buy_num - item_data.now_buy_num;
					if (item_data.limit_buy_num - item_data.now_buy_num < 0) {
						restriction = 0;
					}
					text = TALVORA.Text.Manager.GetText("shop_tag_limit_number", restriction);
					break;
				}
				case Static.LimitResetType.Month: {
					text = TALVORA.Text.Manager.GetText("shop_limit_month", item_data.limit_buy_num, item_data.now_buy_num);
					break;
				}
				case Static.LimitResetType.Week: {
					text = TALVORA.Text.Manager.GetText("shop_limit_week", item_data.limit_buy_num, item_data.now_buy_num);
					break;
				}
				case Static.LimitResetType.Daily: {
					text = TALVORA.Text.Manager.GetText("shop_limit_daily", item_data.limit_buy_num, item_data.now_buy_num);
					break;
				}
				case Static.LimitResetType.Custom: {
					text = TALVORA.Text.Manager.GetText("shop_limit_desc", item_data.reset_day, item_data.limit_buy_num, item_data.now_buy_num);
					break;
				}
			}

			// Once the limit is reached and a reset timestamp is present, a second line shows
			// restriction_ts converted to local time and formatted with the localized pattern.
			if (item_data.limit_buy_num <= item_data.now_buy_num && item_data.restriction_ts != 0L) {
				var restriction_format = TALVORA.Text.Manager.GetText("shop_item_limit_time_format");
				text += "\n" + TALVORA.Text.Manager.GetText("shop_limit_next", Static.TimeToString(Common.Localize.Time.ChangeLocalTime(item_data.restriction_ts), restriction_format));
			}

			this.txtLimitDesc.text = text;
		}

		
		/// <summary>
		/// The default buy title becomes the exchange title for PvP_Point prices. Outside and
		/// Return list types override both with the detail title.
		/// </summary>
		protected virtual string GetButtonTitle (SCProductItem item_data) {
			var title = TALVORA.Text.Manager.GetText("shop_buy_title");
			var temp = (Static.PriceType)item_data.price_type;
			switch (temp) {
				case Static.PriceType.PvP_Point: {
					title = TALVORA.Text.Manager.GetText("shop_exchange_title");
					break;
				}
			}

			if (((Static.ListType)item_data.list_type) == Static.ListType.Outside ||
				((Static.ListType)item_data.list_type) == Static.ListType.Return) {
				title = TALVORA.Text.Manager.GetText("shop_detail");
			}

			return title;
		}

		/// <summary>
		/// Only AppStore items get a value here: the store's display price. The value is empty if
		/// the product is not in the purchase model. Other price types get their number from
		/// SetResourceIcon.
		/// </summary>
		protected virtual string GetButtonValue (SCProductItem item_data) {
			var text = string.Empty;
			var temp = (Static.PriceType)item_data.price_type;
			if (temp == Static.PriceType.AppStore) {
				var product_info = Common.InAppPurchase.Model.GetProduct(item_data.product_id);
				if (product_info != null) {
					text = Peltevex.Common.Static.GetPrice(product_info.store_view_price);
				} else {
					text = string.Empty;
				}
			}
			return text;
		}

		/// <summary>
		/// AppStore items keep the store price text. Every other type shows the numeric price
		/// through SetTextValueWithIcon.
		/// </summary>
		protected virtual void SetResourceIcon(SCProductItem item_data) {
			var temp = (Static.PriceType)item_data.price_type;
			if (temp == Static.PriceType.AppStore) {
				return;
			}

			this.btn.SetTextValueWithIcon(item_data.price.ToString());
		}

		/// <summary>
		/// Price types not listed, such as AP and MAG, keep the Normal colour.
		/// </summary>
		protected virtual ButtonResource.TextColor GetResourceTextColor (SCProductItem item_data) {
			var color = ButtonResource.TextColor.Normal;
			var temp = (Static.PriceType)item_data.price_type;
			switch (temp) {
				case Static.PriceType.CP: {
					color = ButtonResource.TextColor.CP;
					break;
				}
				case Static.PriceType.PvP_Point: {
					color = ButtonResource.TextColor.PvpPoint;
					break;
				}
				case Static.PriceType.Gold: {
					color = ButtonResource.TextColor.Gold;
					break;
				}
				case Static.PriceType.AppStore: {
					color = ButtonResource.TextColor.Normal;
					break;
				}
			}

			return color;
		}

		/// <summary>
		/// Returns the player's balance in the item's currency. AppStore and unlisted types return
		/// 0, and Refresh never greys those by balance.
		/// </summary>
		protected virtual int GetResourceValue (SCProductItem item_data) {
			var value = 0;
			var temp = (Static.PriceType)item_data.price_type;
			switch (temp) {
				case Static.PriceType.CP: {
					value = Game.PlayerInfo.Model.User.cp;
					break;
				}
				case Static.PriceType.AP: {
					value = Game.PlayerInfo.Model.User.fame;
					break;
				}
				case Static.PriceType.Gold: {
					value = Game.PlayerInfo.Model.User.mc;
					break;
				}
				case Static.PriceType.MAG: {
					value = Game.PlayerInfo.Model.User.mg;
					break;
				}
				case Static.PriceType.PvP_Point: {
					value = Game.PlayerInfo.Model.User.pvppt;
					break;
				}
			}

			return value;
		}

		/// <summary>
		/// Picks the localized not-enough-currency message. AppStore and unlisted types yield an
		/// empty string.
		/// </summary>
		protected virtual string GetFlyText (SCProductItem item_data) {
			var msg = string.Empty;
			var temp = (Static.PriceType)item_data.price_type;
			switch (temp) {
				case Static.PriceType.CP: {
					msg = TALVORA.Text.Manager.GetText("game_less_cp");
					break;
				}
				case Static.PriceType.AP: {
					msg = TALVORA.Text.Manager.GetText("game_less_fame");
					break;
				}
				case Static.PriceType.Gold: {
					msg = TALVORA.Text.Manager.GetText("game_less_macca");
					break;
				}
				case Static.PriceType.MAG: {
					msg = TALVORA.Text.Manager.GetText("game_less_mag");
					break;
				}
				case Static.PriceType.PvP_Point: {
					msg = TALVORA.Text.Manager.GetText("game_less_pvp_pt");
					break;
				}
			}
			return msg;
		}
	}
}
