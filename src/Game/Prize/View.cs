/*
 * Builds and refreshes a single prize icon. Create loads the prize_icon prefab and hands it to
 * Setup, which maps the prize's numeric type code through GetType to a display category and shows
 * the matching icon layout. Devil prizes instead get a nested IconSBtnView under trsOtherRoot
 * while the regular button root is hidden. Other prizes get textures requested through
 * ImageLoader, plus optional count text, name, rarity, extension and daily-badge sub-views that
 * are created on first need and afterwards reused by toggling them active. Clicks and long
 * presses, from either the LongPressEvent or the nested devil icon, reach onClick and onLongPress
 * with the prize, and Setup may run repeatedly on one view, so each step resets what an earlier
 * call left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;
using Peltevex.Http.Prize;
using Peltevex.Game.Devil;

namespace Peltevex.Game.Prize
{
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>
        /// Display categories used by Setup; ____ is the fallback for codes GetType does not map,
        /// and it leaves every icon root hidden.
        /// </summary>
        enum Type
        {
            ____,
            Item,
            Devil,
            Soul,
            Piece,
            Magatama,
            Event,
            SkillCard
        };

        /// <summary>
        /// Callbacks set by the owner; they may stay null, and they receive the prize bound by the
        /// most recent Setup call.
        /// </summary>
        public Action<SCPrize> onClick;
        public Action<SCPrize> onLongPress;

        /// <summary>
        /// Optional: when it is absent, IsLongPressView reads false and Setup wires no click or
        /// long-press listeners for non-devil prizes.
        /// </summary>
        [SerializeField] LongPressEvent evtLongPressItem;
        [SerializeField] Animator anim;
        [SerializeField] Graphic[] grpRaycastTargets;
        [SerializeField] Transform trsIcon;
        [SerializeField] RawImage iconImg;
        [SerializeField] Text txtNum;

        [SerializeField] Transform trsIconSoul;
        [SerializeField] RawImage iconSoulImg;
        [SerializeField] RawImage iconSoulDevilImg;

        [SerializeField] Transform trsIconMagatama;
        [SerializeField] RawImage iconMagatamaLightImg;
        [SerializeField] RawImage iconMagatamaImg;
        [SerializeField] Transform trsMagatamaRarityRoot;

        [SerializeField] Transform trsBtnRoot;
        [SerializeField] Transform trsOtherRoot;
        [SerializeField] Transform trsNameRoot;
        [SerializeField] Transform trsExtRoot;
        [SerializeField] Transform trsDevilRarityRoot;
        /// <summary>
        /// These sub-views are created lazily by Setup and then kept, shown or hidden, across later
        /// Setup calls; devilView is the exception and is destroyed at the start of every Setup.
        /// </summary>
        IconSBtnView devilView;
        NameView nameView;
        ExtView extView;
        Peltevex.Game.Devil.RarityView devilRarityView;

        [SerializeField] Transform trsDailyIconRoot;
        DailyIcon dailyIcon;

        /// <summary>
        /// Assigned to all five icon images before any load is requested, so a reused view drops
        /// the previous prize's textures, including when PrizeToString fails and nothing new is
        /// requested.
        /// </summary>
        [SerializeField] Texture texDummy;   // 空白用テクスチャ

        Peltevex.Game.Magatama.RarityView mgtmRarityView;

        /// <summary>
        /// The setter does nothing when evtLongPressItem is missing.
        /// </summary>
        public bool IsLongPressView
        {
            get
            {
                return (evtLongPressItem != null) ? evtLongPressItem.isLongPressView : false;
            }
            set
            {
                if (evtLongPressItem != null)
                {
                    evtLongPressItem.isLongPressView = value;
                }
            }
        }

        /// <summary>
        /// Write-only; every entry of the serialized grpRaycastTargets array has to be assigned.
        /// </summary>
        public bool RaycastTarget
        {
            set
            {
                for (int i = 0; i < grpRaycastTargets.Length; ++i)
                {
                    grpRaycastTargets[i].raycastTarget = value;
                }
            }
        }

        public UnityEngine.Material IconMaterial
        {
            set { iconImg.material = value; }
            get { return iconImg.material; }
        }

        public Transform ButtonRoot { get { return trsBtnRoot; } }

        /// <summary>
        /// res_days of -1 means no daily badge and an empty ext means no extension view; the other
        /// flags are passed straight to Setup.
        /// </summary>
        public static View Create(SCPrize prize,
                                    Transform parent,
                                    string group = null,
                                    bool isAnim = true,
                                    bool nameDisp = false,
                                    bool numDisp = true,
									int res_days = -1,
                                    bool is_write_free = false,
                                    string ext = "")
        {
            View view = Manager.Create<View>("Prefabs/Prize/prize_icon", parent, group);
            view.Setup(prize, isAnim, nameDisp, numDisp, res_days, is_write_free, ext);
            return view;
        }

        /// <summary>
        /// For devil prizes the entry animation belongs to the nested devil icon; otherwise the
        /// GameObject is activated first so the entry trigger can play.
        /// </summary>
        public void Entry()
        {
            if (devilView != null)
            {
                devilView.Entry();
            }
            else
            {
                if (!gameObject.activeSelf)
                    gameObject.SetActive(true);
                anim.SetTrigger("entry");
            }
        }

        public void Out()
        {
            anim.SetTrigger("out");
        }

        /// <summary>
        /// Unlike Entry, Stay never activates the object and does nothing while it is inactive in
        /// the hierarchy.
        /// </summary>
        public void Stay()
        {
            if (gameObject.activeInHierarchy)
                anim.SetTrigger("stay");
        }

        /// <summary>
        /// Order matters: old devil icon removed, layout chosen, textures reset, display data
        /// loaded, sub-views updated, listeners rebound, daily badge updated, then the optional
        /// Entry animation.
        /// </summary>
        public void Setup(SCPrize prize, bool isAnim = true, bool nameDisp = false, bool numDisp = true, int res_days = -1, bool is_write_free = false, string ext = "")
        {
            Type type = GetType(prize.type);

            // The previous devil icon is destroyed whatever the new type is, so switching from a
            // devil prize to an item leaves no stale nested icon.
            if (devilView != null)
            {
                Destroy(devilView.gameObject);
                devilView = null;
            }

            // Devil prizes return here: count, name, rarity, extension, listener wiring, daily
            // badge and Entry are all skipped, and sub-views from an earlier non-devil Setup keep
            // their last active state.
            if (type == Type.Devil)
            {
                SetupDevil(prize, isAnim);
                return;
            }

            // Exactly one of the three icon roots stays visible for the mapped types; SkillCard
            // uses the soul root, and unmapped types activate none of them.
            trsBtnRoot.gameObject.SetActive(true);
            trsIcon.gameObject.SetActive(type == Type.Item || type == Type.Event);
            trsIconSoul.gameObject.SetActive(type == Type.Soul || type == Type.Piece || type == Type.SkillCard);
            trsIconMagatama.gameObject.SetActive(type == Type.Magatama);

            iconImg.texture = texDummy;
            iconSoulImg.texture = texDummy;
            iconSoulDevilImg.texture = texDummy;
            iconMagatamaImg.texture = texDummy;
            iconMagatamaLightImg.texture = texDummy;

            string name;
            string iconFilePath;
            string devilIconFilePath;
            // When PrizeToString returns false the whole display block is skipped: icons stay on
            // texDummy and the count, name, rarity and extension views keep their previous state,
            // while listeners and the daily badge below are still updated.
            if (Context.PrizeToString(prize, out name, out iconFilePath, out devilIconFilePath))
            {
                switch (type)
                {
                    case Type.Item:
                        {
                            // Stamina-type prizes take their name and icon path from the stamina
                            // item data when FindStaminaItem finds it; otherwise the PrizeToString
                            // values are used.
                            if (prize.type == (int)Http.Prize.Type.Stamina)
                            {
                                var stamina = Context.FindStaminaItem(prize.id);

                                if (stamina != null)
                                {
                                    name = stamina.name;
                                    iconFilePath = Static.GetImageFilePath(Static.Icon.Item, stamina.img);
                                }
                            }

                            ImageLoader.Request(iconImg, iconFilePath);

                            // Only when is_write_free is set and the prize id is 100 is the name
                            // replaced by the item_list_grant text, with the original name as its
                            // argument.
                            if (is_write_free && prize.id == 100)
                            {
                                // ゴールドは資源写植の場合、「付与」を末尾に付ける
                                name = TALVORA.Text.Manager.GetText("item_list_grant", new object[] { name });
                            }

                            // Hides a magatama rarity left over from an earlier magatama Setup on
                            // this reused view.
                            if (mgtmRarityView != null)
                            {
                                mgtmRarityView.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case Type.Soul:
                    case Type.Piece:
                    case Type.SkillCard:
                        {
                            // Soul, Piece and SkillCard share the soul layout; the second path
                            // from PrizeToString goes to the devil overlay image.
                            ImageLoader.Request(iconSoulImg, iconFilePath);
                            ImageLoader.Request(iconSoulDevilImg, devilIconFilePath);

                            if (mgtmRarityView != null)
                            {
                                mgtmRarityView.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case Type.Magatama:
                        {
                            // For Magatama the second path loads the light overlay; the rarity
                            // view is created or refreshed only when FindMagatama returns data,
                            // otherwise an existing one keeps its previous state.
                            ImageLoader.Request(iconMagatamaImg, iconFilePath);
                            ImageLoader.Request(iconMagatamaLightImg, devilIconFilePath);

                            var data = Context.FindMagatama(prize.id);

                            if (data != null)
                            {
                                if (mgtmRarityView == null)
                                {
                                    mgtmRarityView = Peltevex.Game.Magatama.RarityView.Create(data.rarity, trsMagatamaRarityRoot);
                                }
                                else
                                {
                                    mgtmRarityView.gameObject.SetActive(true);
                                    mgtmRarityView.Setup(data.rarity);
                                }
                            }
                        }
                        break;
                    case Type.Event:
                        {
                            // Event shares the plain icon image with Item but skips the stamina
                            // and name handling.
                            ImageLoader.Request(iconImg, iconFilePath);
                        }
                        break;
                }

                // 資源写植の場合非表示
                if (prize.type == (int)Http.Prize.Type.Dress)
                {
                    numDisp = false;
                }

                if (numDisp)
                {
                    // The raw prize count is shown as text, e.g. num 3 shows "3".
                    txtNum.text = prize.num.ToString();
                    txtNum.gameObject.SetActive(true);
                }
                else
                {
                    // Hidden here and reactivated in the numDisp branch when reused.
                    txtNum.gameObject.SetActive(false);
                }

                // ==========================================================================================
                // アイテムの名前表示
                // ==========================================================================================
                if (nameDisp)
                {
                    if (nameView == null)
                    {
                        // Created once under trsNameRoot; later calls re-run Setup on it with the
                        // new name and show it again.
                        nameView = NameView.Create(name,trsNameRoot);
                    }
                    else
                    {
                        nameView.Setup(name);
                        nameView.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (nameView != null)
                    {
                        nameView.gameObject.SetActive(false);
                    }
                }


                // ==========================================================================================
                // デビル武器盾(とか)のレアリティ表示
                // ==========================================================================================
                if (IsRarity(prize))
                {
                    // Rarity stays 0 when no devil data is found; the rarity view is created once
                    // under trsDevilRarityRoot with false as its second argument, and later calls
                    // re-run its Setup and show it.
                    int rarity = 0;
                    if (type == Type.Devil)
                    {
                        var data = Context.FindDevil(prize.id);

                        if (data != null)
                        {
                            rarity = data.rarity;
                        }
                    }
                    else
                    {
                        rarity = Context.GetDevilItemRarity(prize);
                    }

                    if (devilRarityView == null)
                    {
                        devilRarityView = Peltevex.Game.Devil.RarityView.Create(rarity, false, trsDevilRarityRoot);
                    }
                    else
                    {
                        devilRarityView.Setup(rarity, false);
                        devilRarityView.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (devilRarityView != null)
                    {
                        devilRarityView.gameObject.SetActive(false);
                    }
                }
                // Both null and an empty ext hide the extension view.
                if(!string.IsNullOrEmpty(ext))
                {
                    // 拡張分の表示 ====================================================
                    if(extView==null)
                    {
                        extView = ExtView.Create(ext,trsExtRoot);
                    }
                    else
                    {
                        // A reused extension view is set up with the ext text, like a newly
                        // created one.
                        extView.Setup(ext);
                        extView.gameObject.SetActive(true);
                    }
                    // ================================================================
                }
                else
                {
                    if(extView!=null)
                    {
                        extView.gameObject.SetActive(false);
                    }
                }
            }

            // Listeners are cleared before adding so a reused view keeps one handler each; the
            // lambdas capture this call's prize and check the callbacks at click time, so
            // callbacks may be assigned after Setup.
            if (evtLongPressItem != null)
            {
                evtLongPressItem.onLongPress.RemoveAllListeners();
                evtLongPressItem.onLongPress.AddListener(() =>
                {
                    if (onLongPress != null)
                    {
                        onLongPress(prize);
                    }
                });

                evtLongPressItem.onClick.RemoveAllListeners();
                evtLongPressItem.onClick.AddListener(() =>
                {
                    if (onClick != null)
                    {
                        onClick(prize);
                    }
                });
            }

            // Only -1 hides the badge; any other value, including 0, shows it with that day count.
            if (res_days != -1)
            {
                if (dailyIcon == null)
                {
                    dailyIcon = DailyIcon.Create(res_days, trsDailyIconRoot);
                }
                else
                {
                    dailyIcon.gameObject.SetActive(true);
                    dailyIcon.Setup(res_days);
                }
            }
            else if (dailyIcon != null)
            {
                dailyIcon.gameObject.SetActive(false);
            }

            // Reached only for non-devil prizes, since the devil path returned earlier.
            if (isAnim)
            {
                Entry();
            }
        }

        /// <summary>
        /// Maps server type codes to display categories: codes 2, 3, 7, 8, 11 and 15 give Item, 1
        /// Devil, 6 Magatama, 9 Soul, 10 Piece, 14 Event, 17 SkillCard; any other code, e.g. 4,
        /// gives ____.
        /// </summary>
        Type GetType(int type)
        {
            switch(type)
            {
                case 1:
                    return Type.Devil;
                case 2:
                case 3:
                    return Type.Item;
                case 6:
                    return Type.Magatama;
                case 7:
                case 8:
                    return Type.Item;
                case 9:
                    return Type.Soul;
                case 10:
                    return Type.Piece;
                case 11:
                    return Type.Item;
                case 14:
                    return Type.Event;
                case 15:
                    return Type.Item;
                case 17:
                    return Type.SkillCard;
            }

            return Type.____;
        }

        /// <summary>
        /// Hides the regular button root; when Utility.GetDevil yields null nothing is shown and
        /// devilView stays null, so a later Entry falls back to this view's own animator.
        /// </summary>
        void SetupDevil(SCPrize prize, bool isAnim)
        {
            trsBtnRoot.gameObject.SetActive(false);

            var scDevil = Utility.GetDevil(prize);
            if(scDevil==null)
            {
                return;
            }

            // A new devil icon is created on every call; Setup destroys the previous one first,
            // so only one stays under trsOtherRoot.
            devilView = IconSBtnView.Create(scDevil, trsOtherRoot, IconSBtnView.ViewType.Unknown);
            // The nested icon's callbacks ignore their devil argument and forward the prize,
            // matching the non-devil path.
            devilView.onClick = (_devil) =>
            {
                if(onClick!=null)
                {
                    onClick(prize);
                }
            };

            devilView.onLongPress = (_devil) =>
            {
                if(onLongPress!=null)
                {
                    onLongPress(prize);
                }
            };
        }

        /// <summary>
        /// True for anything Context.IsDevilItem accepts and for the Devil and SkillCard
        /// categories; false for every other prize.
        /// </summary>
        bool IsRarity(SCPrize prize)
        {
            if (Context.IsDevilItem(prize))
            {
                return true;
            }

            var type = GetType(prize.type);
            switch (type)
            {
                case Type.Devil:
                    return true;
                case Type.SkillCard:
                    return true;
            }

            return false;
        }
    }
}
