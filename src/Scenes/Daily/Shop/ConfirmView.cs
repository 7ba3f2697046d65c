/*
 * Purchase confirmation dialog for a daily shop item, loaded into the "daily_shop" group. Setup
 * adds a gold resource view, a back button, a buy button showing the price and the item's prize
 * view, and registers the dialog for back-key handling. Close sets the disable flag and plays the
 * "out" animation; the animation event that follows calls onClosed and destroys the object, and
 * OnDestroy unmounts the back key. Buy closes the dialog first and then reports the item through
 * onBuy, while item taps go to onItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Utility.MVC;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.UI;
using Peltevex.Common.Animation;
using Peltevex.Http.Daily;

using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Scene;

using Peltevex.Common.UI;
using static Peltevex.Common.SE;


using Peltevex.Game.Prize;
using Peltevex.Http.Prize;

namespace Peltevex.Scenes.Daily.Shop
{
    public class ConfirmView : Peltevex.Utility.MVC.View, IBackKey
    {
        /// <summary>購入開始</summary>
        public Action<SCItem> onBuy;

        /// <summary>閉じた時発火</summary>
        public Action onClosed;

        /// <summary>Item押下操作</summary>
        public Action<SCPrize> onItem;

        #region UI
        [SerializeField]
        private Transform trsItemRoot;

        [SerializeField]
        private Transform trs_btn;

        [SerializeField]
        private Animator anim;

        /// <summary>AnimationEvent受信器</summary>
        [SerializeField]
        private Peltevex.Common.Animation.EventReceiver evtReceive;
        #endregion

        #region Field
        /// <summary>戻るボタン</summary>
        private ButtonBack btnBack;

        /// <summary>閉じるボタン押下したなら操作不要なボタンの操作を設定したのかハンドリング</summary>
        private bool disable;
        #endregion

        #region Callback
        #endregion

        #region Original
        /// <summary>生成</summary>
        public static ConfirmView Create(SCItem item)
        {/// View保持用マネージャーから当該Viewをロード.
            var view = Sys.UI.Manager.Create<ConfirmView>("Prefabs/Daily/Shop/daily_shop_buy_dialog",null,"daily_shop",null, Layer.UI, false);

            view.Setup(item);

            return view;
        }

        public void OnBackKey()
        {
            Close();
        }
        
        /// <summary>Close</summary>
        public void Close()
        {
            // Set before the animation starts, so presses during the exit are ignored.
            disable = true;
            anim.SetTrigger("out");
        }

        public void Enable()
        {
            BackKey.Mount(this);
        }

        public void Disable()
        {
            BackKey.Unmount(this);
        }
        #endregion

        #region Local

        /// <summary>セットアップ</summary>
        /// <param name="item">ショップで選んだ購入予定のItem</param>
        private void Setup(SCItem item)
        {
            ResourceView.CreateDialog(ResourceType.Gold, transform, Layer.Overlay);

            // Mounts directly, as Enable does.
            BackKey.Mount(this);

            btnBack = ButtonBack.Create(transform);

            btnBack.onClick = delegate () {
                Close();
            };

            /// Buy押下
            ButtonResource.Create(TALVORA.Text.Manager.GetText("daily_shop_btn_buy"), 
                TALVORA.Text.Manager.GetText("game_icon_num", "item_ic_gold", item.price),
                ButtonResource.TextColor.Gold,
                delegate ()
                {
                    // Blocks a second purchase from a double press, because the first press runs
                    // Close, which sets the flag.
                    if (disable) return;

                    Close();

                    // Called after Close, so the purchase starts while the dialog animates out.
                    if (onBuy != null) onBuy(item);

                }, null, this.trs_btn, "daily_shop", ButtonResource.Size.Small,Cue.DecideNormal);

            // The event value is ignored; any animation event ends the dialog.
            this.evtReceive.onEvent = delegate (int value)
            {
                if (onClosed != null) onClosed();
                Destroy(this.gameObject);
            };

            /// 購入しようとしているアイテム
            var prize_view = Game.Prize.View.Create(item, trsItemRoot);

            // Tap and long press share one handler.
            prize_view.onClick = prize_view.onLongPress = delegate (SCPrize _prize) {

                if (disable) return;

                if (onItem != null) onItem(_prize);

            };

            anim.SetTrigger("entry");
        }

        private void OnDestroy()
        {
            BackKey.Unmount(this);
        }
        #endregion
    }
}
