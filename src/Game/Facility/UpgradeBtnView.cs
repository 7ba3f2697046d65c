/*
 * Wraps an upgrade button that runs the caller's action unless the facility-upgrade menu lock is
 * set. The lock overlay reflects the lock at Setup time, while OnClick checks the lock again on
 * every press and shows the lock message instead of running the action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Common.UI;

namespace Peltevex.Game.Facility
{
    /// <summary>
    /// アップグレードボタンビュー
    /// </summary>
    public class UpgradeBtnView : MonoBehaviour
    {
        public System.Action onClick;

        [SerializeField]
        Button btnUpgrade;
        [SerializeField]
        GameObject goLock;
        [SerializeField]
        GameObject goBadge;

        public void Setup(System.Action onClick, bool isBadge = false)
        {
            this.onClick = onClick;

            // Removing old listeners first keeps repeated Setup calls from firing OnClick more
            // than once per press.
            btnUpgrade.onClick.RemoveAllListeners();
            btnUpgrade.onClick.AddListener(OnClick);

            SetBadge(isBadge);


            if (goLock != null)
            {
                goLock.SetActive(Context.IsLock(Server.Define.LockMenu.FACILITY_UPGRADE));
            }
        }

        /// <summary>
        /// バッジの表示非表示フラグを変更する
        /// </summary>
        public void SetBadge(bool isBadge)
        {
            if (goBadge != null)
            {
                goBadge.SetActive(isBadge);
            }
        }

        /// <summary>
        /// ボタン押下時
        /// </summary>
        void OnClick()
        {
            // ロック状態
            if (Context.IsLock(Server.Define.LockMenu.FACILITY_UPGRADE))
            {
                Context.DispLockMsg();

                return;
            }

            // A null onClick makes an unlocked press do nothing.
            if (onClick != null)
            {
                onClick();
            }
        }
    }
}
