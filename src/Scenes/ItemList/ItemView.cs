/*
 * Fills one row of the item list from an SCPrizeItem. Setup and Refresh both run Setting, which
 * sets the description, icon, name and count, then configures the use button by list_type. Rows
 * with list_type 5 use the resource layout through SettingResource, and list_type 4 rows also take
 * their description from SettingMaterial. Button listeners are cleared and re-added on every
 * Setting, so a reused row reacts only to its current data by calling onClickItem. The rarity
 * badge is created on first need under trsDevilRarityRoot and is reused after that.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.Common;
using Peltevex.Common;
using PeltevexGame = Peltevex.Game;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Text = TALVORA.Text;

namespace Peltevex.Scenes.ItemList
{
    public class ItemView : MonoBehaviour
    {
        /// <summary>
        /// Receives the row's data and a count: 1 for list_type 1 rows and the held num for
        /// list_types 2, 3 and 4. Each listener checks it for null.
        /// </summary>
        public Action<Http.Item.SCPrizeItem, int> onClickItem;

        [SerializeField] RawImage rimg;              // 画像.
        [SerializeField] TALVORA.uGUI.TextWithRawImage txt_name;          // ナビゲーション名v
        [SerializeField] TextHyphenation txt_desc;          // 説明.
        [SerializeField] RawImage rimg_devil;              // 画像.
        [SerializeField] UnityEngine.UI.Text txt_use;          // ナビゲーション名
        [SerializeField] Button use_btn;
        [SerializeField] Animator anim;
        [SerializeField] GameObject use_base;
        [SerializeField] UnityEngine.UI.Text txt_num;          // 所持数
        [SerializeField] GameObject base_normal;
        [SerializeField] GameObject base_resource;
        [SerializeField] RawImage rimg_res;              // 資源画像.
        [SerializeField] GameObject icon_facility_move;
        [SerializeField]
        private Transform trsDevilRarityRoot;
        /// <summary>
        /// Created on the first row that needs a rarity badge, then reused; it is hidden at the
        /// start of every Setting so only rows that need it show it.
        /// </summary>
        private PeltevexGame.Devil.RarityView rarityView;

        public void Setup(Http.Item.SCPrizeItem item_data)
        {
            Setting(item_data);
        }

        public void Refresh(Http.Item.SCPrizeItem item_data)
        {
            Setting(item_data);
        }

        void Setting(Http.Item.SCPrizeItem item_data)
        {
            anim.SetTrigger("entry");
            string item_name;
            string item_icon_path;
            string item_desc;
            // The description comes from item master data when present. Otherwise skill cards use
            // the generic prize text for their type with {0} replaced by the skill name, and
            // everything else gets an empty string.
            Http.Item.SCBD item = Context.FindItem(item_data.id);
            if (item != null)
            {
                txt_desc.Text = item.desc;
            }
            else
            {
                txt_desc.Text = string.Empty;
                if (item_data.type == (int)Http.Prize.Type.Skill_card)
                {
                    Http.DevilSkill.SCBD devilSkillData = Context.FindDevilSkill(item_data.id);
                    Http.Prize.SCBDPrize prizeBD = Context.FindPrize(item_data.type, 0);
                    if (prizeBD != null && devilSkillData != null)
                    {
                        txt_desc.Text = prizeBD.desc.Replace("{0}", devilSkillData.name);
                    }
                }
            }
            // The icon, name, base panels and count are set only when PrizeToString succeeds.
            if (Context.PrizeToString(item_data, out item_name, out item_icon_path, out item_desc))
            {
                // A null icon path loads the "dummy" image key instead.
                if (item_icon_path != null) { ImageLoader.Request(rimg, item_icon_path); }
                else { ImageLoader.Request(rimg, "dummy"); }
                if (item_data.id == 100)
                {
                    item_name = Text.Manager.GetText("item_list_grant", item_name);
                }
                TALVORA.uGUI.TextManager.SetTextRaw(txt_name, item_name);
                // List_type 5 hides the normal base and shows the resource one; all others hide
                // the resource base, and only non-material rows activate the normal base.
                if (item_data.list_type == 5)
                {
                    base_normal.SetActive(false);
                    SettingResource(item_data);
                }
                else
                {
                    base_resource.SetActive(false);
                    if (item_data.list_type == 4)
                    {
                        SettingMaterial(item_data);
                    }
                    else
                    {
                        base_normal.SetActive(true);
                    }
                    // The displayed count is capped at 99999999, e.g. 123456789 shows as 99999999.
                    txt_num.text = item_data.num > 99999999 ? 99999999.ToString() : item_data.num.ToString();
                }
            }
            // Clearing listeners first stops handlers from stacking when Refresh is called on the
            // same row.
            use_btn.onClick.RemoveAllListeners();
            if (this.rarityView != null)
            {
                this.rarityView.gameObject.SetActive(false);
            }
            switch (item_data.list_type)
            {
                case 1:
                    use_btn.onClick.AddListener(
                    () =>
                    {
                        if (onClickItem != null) { onClickItem(item_data, 1); }
                    });
                    use_btn.interactable = true;
                    use_base.SetActive(true);
                    // Facility-move items get the move label and icon; Control sends clicks on
                    // them to CheckOpen.
                    if (item_data.id == 4200 || item_data.id == 3200)
                    {
                        icon_facility_move.SetActive(true);
                        txt_use.text = Text.Manager.GetText("item_list_move_text");
                    }
                    else
                    {
                        icon_facility_move.SetActive(false);
                        txt_use.text = Text.Manager.GetText("item_list_use_text");
                    }
                    break;
                case 2:
                    // A battle item row is sellable only when its effect is BattleSellMagnetite
                    // and its id is not 8100; otherwise the button is disabled and its base
                    // hidden.
                    if (item.effect_type == (int)Http.Item.ItemEffectType.BattleSellMagnetite && item_data.id != 8100)
                    {
                        use_btn.onClick.AddListener(
                        () =>
                        {
                            if (onClickItem != null) { onClickItem(item_data, item_data.num); }
                        });
                        use_btn.interactable = true;
                        use_base.SetActive(true);
                        txt_use.text = Text.Manager.GetText("item_list_sell_text");
                    }
                    else
                    {
                        use_btn.interactable = false;
                        use_base.SetActive(false);
                    }

                    break;
                case 3:
                    use_btn.onClick.AddListener(
                    () =>
                    {
                        if (onClickItem != null) { onClickItem(item_data, item_data.num); }
                    });
                    use_btn.interactable = true;
                    use_base.SetActive(true);
                    txt_use.text = Text.Manager.GetText("item_list_use_text");
                    // For soul items the description is rewritten from the generic prize text with
                    // the devil's name, and the small devil icon is loaded.
                    Http.Devil.SCBD devilBd = Context.FindDevil(item_data.id);
                    if (devilBd != null)
                    {
                        txt_desc.Text = Context.GetPrizeDesc(item_data.type, 0).Replace("{0}", devilBd.name);
                        ImageLoader.Request(rimg_devil, Static.GetImageFilePath(Static.Icon.DevilSmall, devilBd.img));
                    }
                    break;
                case 4:
                    use_btn.interactable = false;
                    use_base.SetActive(false);
                    bool isDevilItem = false;
                    int rarity = 0;
                    // The rarity comes from the devil item rules or from the skill card's own
                    // rarity; the badge is shown when either applies and hidden otherwise.
                    if (Context.IsDevilItem(item_data))
                    {
                        isDevilItem = true;
                        rarity = Context.GetDevilItemRarity(item_data);
                    }
                    else if (item_data.type == (int)Http.Prize.Type.Skill_card)
                    {
                        isDevilItem = true;
                        rarity = Context.FindDevilSkill(item_data.id).rarity;
                    }
                    if (isDevilItem)
                    {
                        if (rarityView == null)
                        {
                            this.rarityView = Peltevex.Game.Devil.RarityView.Create(rarity, false, this.trsDevilRarityRoot);
                        }
                        else
                        {
                            this.rarityView.Setup(rarity, false);
                            rarityView.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (this.rarityView != null)
                        {
                            this.rarityView.gameObject.SetActive(false);
                        }
                    }
                    // Only exchange rows of prize type Item get an enabled sell button; the rest
                    // stay disabled from the start of this case.
                    if (item_data.type == (int)Http.Prize.Type.Item)
                    {
                        use_btn.onClick.AddListener(
                            () =>
                            {
                                if (onClickItem != null) { onClickItem(item_data, item_data.num); }
                            });
                        use_btn.interactable = true;
                        use_base.SetActive(true);
                        txt_use.text = Text.Manager.GetText("item_list_sell_text");
                    }
                    break;
                default:
                    use_btn.interactable = false;
                    use_base.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 資源
        /// </summary>
        void SettingResource(Http.Item.SCPrizeItem item_data)
        {
            // Ids 1 and 2 also replace the name and description from the prize master data. Ids
            // with no icon mapping leave rimg_res unchanged.
            base_resource.SetActive(true);
            txt_num.text = item_data.num > 99999999 ? 99999999.ToString() : item_data.num.ToString();

            string icon_name = string.Empty;
            switch (item_data.id)
            {
                case 1:
                case 2:
                    {
                        Http.Prize.SCBDPrize prize_bd = Context.FindPrize(item_data.type, item_data.id);
                        TALVORA.uGUI.TextManager.SetTextRaw(this.txt_name, prize_bd.name);
                        txt_desc.Text = prize_bd.desc;
                        icon_name = "cp";
                    }
                    break;
                case 100:
                case 101:
                    icon_name = "gold";
                    break;
                case 300:
                    icon_name = "fame";
                    break;
                case 200:
                    icon_name = "magnetite";
                    break;
                case 20100:
                    icon_name = "karma";
                    break;
                case 400:
                    icon_name = "warresult";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(icon_name))
            {
                string icon_path = Static.GetImageFilePath(Static.Icon.Item, icon_name);
                ImageLoader.Request(rimg_res, icon_path);
            }
        }

        void SettingMaterial(Http.Item.SCPrizeItem item_data)
        {
            // Only Item-type prizes get their description from PrizeToDesc; other material rows
            // keep the description Setting already wrote.
            if (item_data.type == (int)Http.Prize.Type.Item)
            {
                string item_desc;
                Context.PrizeToDesc(item_data, out item_desc);
                txt_desc.Text = item_desc;
            }
        }
    }
}
