/*
 * Wraps two ItemView variants. A null helper (the skip entry) uses itemView with no bonus; a real
 * helper uses itemViewExp with an exp bonus of 20. Setup activates one variant and forwards its
 * callbacks to this object's Actions. Refresh re-runs Setup only when the helper's null-ness
 * requires the other variant. Setup must run before TutorialNode or Refresh, since both read
 * currentItemView.
 */
using System;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Game.Helper;
using Peltevex.Http.Party;
using Peltevex.Http.Friend;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Helper
{
    public class ItemTopView : MonoBehaviour
    {
        public System.Action<SCHelper> onClick = null;
        public System.Action<SCHelper> onClickDevil = null;
        public System.Action<SCHelper> onLongPressDevil = null;

        public System.Action<SCFriend> onFriend = null;

        /* ==============================================
            private
           ============================================== */
        [SerializeField]
        private ItemView itemView;
        [SerializeField]
        private ItemView itemViewExp;
        private ItemView currentItemView;

        /// <summary>
        /// 0 for the skip entry and EXP_BONUS otherwise; ItemView shows exp text only when this is
        /// above 0.
        /// </summary>
        private int exp_;

        const int EXP_BONUS = 20;

        /* ==============================================
            property
           ============================================== */
        public Transform TutorialNode { get { return currentItemView.TutorialNode; } }


        /* ==============================================
            public
           ============================================== */
        public void Setup(SCHelper _helper)
        {
            if (_helper == null) { // 救済処置（わりと入る）
                exp_ = 0;
                itemView.gameObject.SetActive(true);
                itemViewExp.gameObject.SetActive(false);
                currentItemView = itemView;
            } else {
                exp_ = EXP_BONUS;
                itemView.gameObject.SetActive(false);
                itemViewExp.gameObject.SetActive(true);
                currentItemView = itemViewExp;
            }
            // Handlers are reassigned on every Setup, and only on the active variant; the hidden
            // one keeps any earlier handlers.
            currentItemView.onClick =
            delegate (SCHelper helper)
            {
                if (onClick != null)
                    onClick(helper);
            };
            currentItemView.onClickDevil =
            delegate (SCHelper helper)
            {
                if (onClickDevil != null)
                    onClickDevil(helper);
            };
            currentItemView.onLongPressDevil =
            delegate (SCHelper helper)
            {
                if (onLongPressDevil != null)
                    onLongPressDevil(helper);
            };
            currentItemView.onFriend =
            delegate (SCFriend friend)
            {
                if (onFriend != null)
                    onFriend(friend);
            };
            currentItemView.Setup(_helper, exp_);
        }

        /* ==============================================
            更新
           ============================================== */
        public void Refresh(SCHelper _helper)
        {
            // Showing itemView (null helper) and now receiving a helper gives false != true, so
            // Setup swaps variants. Null followed by null gives true == true and only refreshes.
            if ((_helper == null) != (currentItemView == itemView)) {
                Setup(_helper);
                return;
            }
            currentItemView.Refresh(_helper, exp_);
        }
    }
}
