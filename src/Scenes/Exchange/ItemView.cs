/*
 * Fills one product cell from an SCProductItem: name, image, description, purchase-limit text and
 * a price button. The button is greyed when the item is sold out or the player lacks the current
 * tab's resource. Create stores the model once, and Refresh reuses the cell for another item while
 * keeping that model, so Create must run before any Refresh. The button is built on the first
 * setup that has an item and is only updated afterwards. Its tap forwards the current item through
 * onClick, and its second action shows a limit or shortage message.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Exchange
{
    public class ItemView : MonoBehaviour
    {
        public System.Action<Peltevex.Http.Shop.SCProductItem> onClick;

        [SerializeField]
        private Animator anim;
        [SerializeField]
        private Transform trs_btn;
        [SerializeField]
        private RawImage rimg;
        [SerializeField]
        private Text txtName;
        [SerializeField]
        private Text txtDesc;
        [SerializeField]
        private Text txtLimitDesc;

        /// <summary>
        /// The button lambdas read this field, so they act on whatever item the cell shows now, not
        /// the item it was built with.
        /// </summary>
        private Peltevex.Http.Shop.SCProductItem item;
        private Peltevex.Common.UI.ButtonResource btn_exec;
        private Model model_;


        public static ItemView Create(Model model, Peltevex.Http.Shop.SCProductItem item, Transform root)
        {
            ItemView obj = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/Exchange/shop_exchanges_item", root);
            obj.Setup(model, item);
            return obj;
        }

        public void Refresh(Peltevex.Http.Shop.SCProductItem item_data)
        {
            this.Setup(null, item_data);
        }


        private void Setup(Model model, Peltevex.Http.Shop.SCProductItem item_data)
        {
            // Refresh passes null here, which keeps the model stored by Create.
            if(model != null) this.model_ = model;

            this.item = item_data;

            // An empty cell keeps its earlier texts and button; LineView hides it.
            if(item_data == null)
            {
                return;
            }

            string urlimg = item_data.img;

            this.anim.SetTrigger("entry");

            // A single prize supplies the name and image itself. Packs, or items without prizes,
            // use item_data.name and resolve img as a pack icon path.
            if( item_data.prizes != null && item_data.prizes.Length == 1 )
            {
                string iconName;
                Peltevex.Common.Context.PrizeToString( item_data.prizes[0], out string prizeTypeName, out urlimg, out iconName );
                this.txtName.text = prizeTypeName;
            }
            else
            {
                urlimg = Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.PackIcon, urlimg);
                this.txtName.text = item_data.name;
            }

            Peltevex.Common.UI.ImageLoader.Request(this.rimg, urlimg);

            this.txtDesc.text = item_data.desc;

            // Limited items get a limit line worded by reset type.
            if(item.is_buy_limit)
            {
                SetLimitText(item_data);
            }
            else
            {
                this.txtLimitDesc.text = string.Empty;

                if(item.limit_buy_num <= item.now_buy_num)
                {
                    this.anim.SetTrigger("soldout");
                }
            }

            // Created once per cell. Later setups only update its text and state, so the callbacks
            // are not added twice.
            if(this.btn_exec == null)
            {
                this.btn_exec = Peltevex.Common.UI.ButtonResource.Create(
                    TALVORA.Text.Manager.GetText("shop_exchange_title"),
                    string.Empty,
                    this.model_.GetResourceColor(),
                    () => { if(this.onClick != null) this.onClick(item); },
                    () => {
								if( item.is_buy_limit && item.limit_buy_num <= item.now_buy_num )
								{
									Peltevex.Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("game_less_exchange_limit") );
									return;
								}
								Peltevex.Common.UI.FlyText.View.Add( this.model_.GetTextNotEnough() );
							},
                    this.trs_btn,
                    "browse",
                    Peltevex.Common.UI.ButtonResource.Size.Small,
                    Peltevex.Common.SE.Cue.DecideNormal
                    );
            }

            // Clears the bought state first, because a reused cell may have shown a sold-out item.
            this.btn_exec.SetBought(false, true);
            this.btn_exec.TextValue = TALVORA.Text.Manager.GetText("game_icon_num", this.model_.GetButtonResourceIconName(), item_data.price);

            // Sold out wins over lack of resource. For example, price 300 with 500 owned but 3 of
            // 3 bought still shows the button bought and grey.
            if( item.is_buy_limit && item.limit_buy_num <= item.now_buy_num )
            {
                this.btn_exec.SetGrayScale(true);
                this.btn_exec.SetBought(true, true);
            }
            else if( this.model_.GetOwnResource() < item.price )
            {
                this.btn_exec.SetGrayScale(true);
            }
            else
            {
                this.btn_exec.SetGrayScale(false);
            }
        }

        /// <summary>
        /// reset_type picks the wording: 0 shows remaining purchases, 1 to 3 show monthly, weekly
        /// and daily counts, and 4 shows a cycle of reset_day days. Other values leave only the
        /// possible next-exchange line.
        /// </summary>
        private void SetLimitText(Peltevex.Http.Shop.SCProductItem item_data)
        {
            string limit_text = string.Empty;

            switch (item_data.reset_type)
            {
                //なし（商品購入上限までは何回でも購入可能）
                case 0:
                    // The remaining count is clamped at zero, so a limit of 3 with 5 bought gives
                    // 0, not -2.
                    int buy_num = item_data.limit_buy_num - item_data.now_buy_num;

                    if (item_data.limit_buy_num - item_data.now_buy_num < 0)
                    {
                        buy_num = 0;
                    }

                    limit_text = TALVORA.Text.Manager.GetText("shop_tag_limit_number", buy_num);
                    break;

                //月
                case 1:
                    limit_text = TALVORA.Text.Manager.GetText("shop_limit_month",
                        item_data.limit_buy_num, item_data.now_buy_num);
                    break;

                //週
                case 2:
                    limit_text = TALVORA.Text.Manager.GetText("shop_limit_week",
                        item_data.limit_buy_num, item_data.now_buy_num);
                    break;

                //日
                case 3:
                    limit_text = TALVORA.Text.Manager.GetText("shop_limit_daily",
                        item_data.limit_buy_num, item_data.now_buy_num);
                    break;

                //日数（月の1日に始まり、指定された日数ごとにリセットされる）
                case 4:
                    limit_text = TALVORA.Text.Manager.GetText("shop_limit_desc",
                        item_data.reset_day, item_data.limit_buy_num, item_data.now_buy_num);
                    break;
            }

            // Once the limit is reached and a restriction time is set, the next available date is
            // added on a new line.
            if (item_data.limit_buy_num <= item_data.now_buy_num && item_data.restriction_ts != 0)
            {
                limit_text = limit_text + "\n" +
                    TALVORA.Text.Manager.GetText("shop_limit_next_exchange", Peltevex.Common.Static.TimeToString(item_data.restriction_ts, "yyyy/MM/dd"));
            }

            this.txtLimitDesc.text = limit_text;
        }
    }
}
