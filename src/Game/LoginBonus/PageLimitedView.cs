/*
 * Builds the limited-time login bonus page: Create loads a fixed prefab, optionally into a group,
 * and Setup fills the shared item calendar, copies the title text straight from the data and
 * places a devil icon under trsDevil.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.LoginBonus;


namespace Peltevex.Game.LoginBonus
{
    /// <summary>
    /// 期間限定ログインボーナスのページのビュー
    /// </summary>
    public class PageLimitedView : PageBaseView
    {
        /// <summary>タイトルテキストオブジェクトのインスタンス</summary>
        [SerializeField]	private Text	txtTitle = default;

        /// <summary>デビル</summary>
        [SerializeField]	private Transform	trsDevil = default;

        /// <summary>
        /// 生成処理
        /// </summary>
        /// <param name="limited">ログインボーナス情報</param>
        /// <param name="parent">親の変形情報</param>
        public static PageLimitedView Create(SCLoginBonusLimited limited, Transform parent, string group="")
        {
            var view = Manager.Create<PageLimitedView>("Prefabs/LoginBonus/login_bonus_limited", parent, group);
            view.Setup(limited);
            return view;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="limited">ログインボーナス情報</param>
        private void Setup(SCLoginBonusLimited limited)
        {
            // No isFrameGold argument is passed, so every item uses the NONE frame.
            this.SetupItems(limited.items, limited.day);
            this.txtTitle.text = limited.title;

            // Reads limited.devil.id, so the data must include a devil entry.
            Game.Devil.IconSView.Create(limited.devil.id, trsDevil);
        }
    }

}   // namespace
