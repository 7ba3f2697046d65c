/*
 * Shows the prizes from a battle result as a page of item slots, with optional tag badges.
 * SetupItems binds each prize to a prefab slot and keeps it hidden. It also forwards clicks and
 * long presses to the page's drop-item handlers. TransEntry arms the reveal, and Update then waits
 * until itemRoot is active in the hierarchy before showing all items and calling their Entry. The
 * gatekeeper and secret dungeon pages reuse SetupItems.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Game.Prize;
using Peltevex.Sys.UI;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;
using Peltevex.Scenes.Result.Page;
using Peltevex.Common.UI;
using Peltevex.Sys;

namespace Peltevex.Scenes.Result { 
	using Manager = Peltevex.Sys.UI.Manager;
	public class ItemPageView : Page.PageViewBase
    {
        [SerializeField]
        protected Transform itemRoot;
        [SerializeField]
        private Transform[] items;
        [SerializeField]
        private Transform[] trsTags;

        protected Game.Prize.Control[] itemControl;

        public static ItemPageView Create(SCPrize[] prizes, SCItemTag[] tags, Transform parent)
        {
            var instance = Manager.Create<ItemPageView>(
                "Prefabs/Result/item_page", parent);
            instance.Setup(prizes, tags);
            return instance;
        }

        public override void SetActive(bool active)
        {
            if (pageRoot != null)
            {
                pageRoot.gameObject.SetActive(active);
            }
        }

        public override void TransEntry()
        {
            // Only arms the reveal. The items actually appear in Update, once itemRoot is visible.
            itemMode = ITEM_MODE.WAIT;
        }

		public override void SetTag( int index, string tag )
		{
			// Indexes past the number of prizes are ignored.
			if ( itemControl != null && index < itemControl.Length )
			{
                itemControl[index].GetView().tag = tag;
			}
		}

        public override bool IsItem() {
            return itemControl != null ? itemControl.Length > 0 : false;
        } 

        private void Setup(SCPrize[] prizes, SCItemTag[] tags)
        {
            SetupItems(prizes, tags);
            pageRoot.gameObject.SetActive(false);
        }
        protected void SetupItems(SCPrize[] prizes, SCItemTag[] tags)
        {
            itemMode = ITEM_MODE.NONE;
            // There is one Control per prize, and prize i uses slot items[i], so items must have
            // at least as many entries as prizes.
            itemControl = new Game.Prize.Control[prizes.Length];
            for (int i = 0; i < prizes.Length; ++i)
            {
                itemControl[i] = new Game.Prize.Control(prizes[i], items[i], string.Empty);
                itemControl[i].GetView().gameObject.SetActive(false);

                itemControl[i].onLongPress = (SCPrize prize, int idx) =>
                {
                    // The handlers are read when the event fires, so they may be assigned after
                    // setup.
                    if (onLongPressDropItem != null)
                    {
                        onLongPressDropItem(prize);
                    }
                };
                itemControl[i].onClick = (SCPrize prize, int idx) =>
                {
                    if (onClickDropItem != null)
                    {
                        onClickDropItem(prize);
                    }
                };

                // タグの設定
                if (tags != null && trsTags != null && trsTags.Length > i)
                {
                    // The first tag whose item_index matches this slot is used. Slots without a
                    // matching tag get no badge.
                    var tag = System.Array.Find(tags, (SCItemTag T) =>
                    {
                        return T.item_index == i;
                    });
                    if (tag != null)
                    {
                        var dispType = ItemTag.DispType.Item;
                        // A prize type of 1 gets the devil-style tag, and every other type gets
                        // the item style.
                        if (prizes[i].type == 1)
                        {
                            dispType = ItemTag.DispType.Devil;
                        }
                        Page.ItemTag.Create(tag.text, (ItemTag.IDType)tag.id, dispType, trsTags[i], string.Empty);
                    }
                }
            }
        }
        private void Update()
        {
            if (itemMode == ITEM_MODE.WAIT)
            {
                if (itemRoot != null && itemRoot.gameObject.activeInHierarchy) {
                    // Switching to TERM first makes the reveal happen exactly once per TransEntry.
                    itemMode = ITEM_MODE.TERM;
                    for (int i = 0; i < itemControl.Length; ++i)
                    {
                        itemControl[i].GetView().gameObject.SetActive(true);
                        itemControl[i].Entry();
                    }
                }
            }
        }
    }
}
