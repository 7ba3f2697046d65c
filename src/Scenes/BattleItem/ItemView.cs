/*
 * Displays one battle item row. Setup stores the count text's prefab color, sets the use label and
 * then calls Refresh. Refresh binds the item and switches the touchable or untouchable visuals by
 * IsBattleUse. It rewires long press to open the item detail scene and tap to fire OnClick or show
 * a shortage message. It also loads the icon and texts from master data and turns the count red at
 * zero. The animator methods let the owning list play row animations.
 */
namespace Peltevex.Scenes.BattleItem
{

    public class ItemView : UnityEngine.MonoBehaviour
    {
        private const string UseButtonTextKey = "battle_item_button_use";


        //-----------------------
        // コールバック
        //-----------------------
        /// <summary>クリック時のコールバック</summary>
		private System.Action<Common.Item> onClick_;

		/// <summary>
		/// Assigned by the list view, and invoked with the row's current item.
		/// </summary>
		public System.Action<Common.Item> OnClick
		{
			get
			{
				return onClick_;
			}
			set
			{
				onClick_ = value;
			}
		}

		/// <summary>クリックボタン</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Button btnClick_;

		/// <summary>アイコン画像</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.UI.RawImage iconImg_;

		/// <summary>アニメーター</summary>
		[UnityEngine.SerializeField]
		private UnityEngine.Animator animator_;

        /// <summary>使用ボタン文言</summary>
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text useText_;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject objTouch_;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject objNotTouch_;

        [UnityEngine.SerializeField] private Common.UI.LongPressEvent evtLongPressItem_;
        /// <summary>アイテム名テキスト</summary>
        [UnityEngine.SerializeField] private UnityEngine.UI.Text itemName;
        /// <summary>アイテム数テキスト</summary>
        [UnityEngine.SerializeField] private UnityEngine.UI.Text itemNum;
        /// <summary>アイテム説明テキスト</summary>
        [UnityEngine.SerializeField] private UnityEngine.UI.Text itemDesc;

        /// <summary>
        /// Replaced in Setup by the prefab's own count color, so a count that was shown red can
        /// return to it.
        /// </summary>
        UnityEngine.Color colorOrg_ = UnityEngine.Color.white;
        [UnityEngine.SerializeField]
        UnityEngine.Color colorShort_ = UnityEngine.Color.red;
        private Common.Item item_; 

        //-----------------------
        // アニメータキー
        //-----------------------
        private const string AnimatorKeyEntry = "entry";
        private const string AnimatorKeyOut = "out";
        private const string AnimatorKeyStay = "stay";

        public void Setup(Common.Item item)
        {
            colorOrg_ = this.itemNum.color;
            useText_.text = TALVORA.Text.Manager.GetText(UseButtonTextKey);
            this.Refresh(item);
        }
        public void Refresh(Common.Item item) 
        {
            this.item_ = item;

            // Items not usable in battle show the untouchable object and disable the click button.
            if((bool)item.IsBattleUse)
            {
                this.objTouch_.SetActive(true);
                this.objNotTouch_.SetActive(false);
                this.btnClick_.enabled = true;
            }
            else
            {
                this.objTouch_.SetActive(false);
                this.objNotTouch_.SetActive(true);
                this.btnClick_.enabled = false;
            }
            if(this.evtLongPressItem_ != null)
            {
                // Listeners are cleared before adding, so repeated Refresh calls on a recycled row
                // do not stack handlers.
                evtLongPressItem_.onLongPress.RemoveAllListeners();
                this.evtLongPressItem_.onLongPress.AddListener(() => 
                {
                    // Builds a prize of item type from the bound item's ID and count to show in
                    // the ItemSimple scene. The lambda reads item_, so it follows the latest
                    // Refresh.
                    Peltevex.Http.Prize.SCPrize prize = new Http.Prize.SCPrize();
                    prize.id = (int)this.item_.ID;
                    prize.num = (int)this.item_.Num;
                    prize.type = (int)Peltevex.Http.Prize.Type.Item;
                    Peltevex.Sys.Scene.Manager.Add("ItemSimple", 
                                                new Peltevex.Scenes.ItemSimple.Argument(prize));
                });

                evtLongPressItem_.onClick.RemoveAllListeners();
                this.evtLongPressItem_.onClick.AddListener(() =>
                {
                    // The long-press component's click is separate from btnClick_, so the
                    // usability check is repeated here.
                    if(!(bool)this.item_.IsBattleUse)
                        return;
                    // A usable item with a count of 0 or less shows a flying shortage message
                    // instead of selecting.
                    if(0 < this.item_.Num)
                    {
                        OnItemClick();
                    }
                    else
                    {
                        var text = "battle_item_short_item";
                        var message = TALVORA.Text.Manager.GetText(text);
                        Common.UI.FlyText.View.Add(message);
                    }

                });
            }

            var _itemM = Common.Context.FindItem(item.ID);
            string filePath = string.Empty;
            // If no master entry is found, the icon, name, description and count keep whatever a
            // recycled row showed before.
            if(_itemM != null)
            {
                filePath = Common.Static.GetImageFilePath(Common.Static.Icon.Item, _itemM.img);
                Common.UI.ImageLoader.Request(this.iconImg_, filePath);
            }
            var masterItem = Common.Context.FindItem(item.ID);
            if(masterItem != null)
            {
                this.itemName.text = masterItem.name;
                this.itemDesc.text = masterItem.desc;
                this.itemNum.text  = item.Num.ToString();
            }

            // btnClick_ is left with no click listener, so taps reach OnItemClick only through
            // evtLongPressItem_.onClick.
            btnClick_.onClick.RemoveAllListeners();
            // For example, Num 0 shows the count in colorShort_, and Num 3 restores colorOrg_.
            if(0 >= item.Num)
            {
                this.itemNum.color = this.colorShort_;
            }
            else
            {
                this.itemNum.color = this.colorOrg_;
            }   
        }

        /// <summary>アニメータコールバック</summary>
        public void OnAnimatorEntry()
        {
            this.animator_.SetTrigger(AnimatorKeyEntry);
        }
        /// <summary>アニメータコールバック</summary>
        public void OnAnimatorStay()
        {
            this.animator_.SetTrigger(AnimatorKeyStay);
        }
        /// <summary>アニメータコールバック</summary>
        public void OnAnimatorOut()
        {
            this.animator_.SetTrigger(AnimatorKeyOut);
        }
        /// <summary>クリックコールバック</summary>
        private void OnItemClick()
        {
            if(this.onClick_ != null)
            {
                this.onClick_(this.item_);
            }
        }
    }
}
