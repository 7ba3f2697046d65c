/*
 * Builds the order mission shortcut from its prefab under a parent the caller supplies, and
 * forwards button presses to the public onClick action. The factory instantiates the view and
 * calls Setup to toggle the badge, bind the button and trigger the entry animation. Close drops
 * the action before destroying the object.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Home
{
    /// <summary>
    /// ミッションオーダービュー
    /// </summary>
    public class MissionOrderView : MonoBehaviour
    {
        /// <summary>
        /// クリック時のイベント
        /// </summary>
        public System.Action onClick;

        /// <summary>
        /// アニメーション
        /// </summary>
        [SerializeField]
        Animator anim = null;

        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        Button btn = null;

        /// <summary>
        /// 新着の親
        /// </summary>
        [SerializeField]
        Transform trsBadge = null;

        /// <summary>
        /// ビュー作成
        /// </summary>
        /// <param name="isBadge">新着の表示判定</param>
        /// <param name="parent">親</param>
        /// <returns>ミッションオーダービューコンポーネント</returns>
        public static MissionOrderView Create(bool isBadge, Transform parent)
        {
            MissionOrderView comp = Sys.UI.Manager.Create<MissionOrderView>("Prefabs/Home/mission_induction_order", parent);
            comp.Setup(isBadge);

            return comp;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // Destroy is deferred to the end of the frame, so clearing onClick first keeps a tap
            // in that window from reaching the old handler.
            onClick = null;
            Destroy(gameObject);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="isBadge">新着の表示判定</param>
        private void Setup(bool isBadge)
        {
            trsBadge.gameObject.SetActive(isBadge);

            // ボタン
            btn.onClick.RemoveAllListeners();
            // Runtime listeners are cleared first, so this forwarder is the only listener added by
            // code. It checks onClick on every tap, so a null action leaves the button inert.
            btn.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick();
                }
            });
            if (anim != null)
            {
                anim.SetTrigger("entry");
            }
        }
    }
}
