/*
 * Root view of the login bonus screen, created on the overlay layer, which hands out the
 * transforms where pages and the presenting character are placed. It manages four touch areas:
 * touchArea backs the WaitForTouch coroutine, touchNextArea and touchNextBackArea forward taps to
 * onShortSkip, and touchBlockArea is toggled by SetLoginBonusTouchBlock. Setup hides touchArea at
 * creation so it only appears while a wait is in progress.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Utility;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;


namespace Peltevex.Game.LoginBonus
{
    /// <summary>
    /// ログインボーナスビュークラス
    /// </summary>
    public class View : Peltevex.Utility.MVC.View
    {
        /// <summary>ルートオブジェクトの変形情報</summary>
        [SerializeField]	private Transform	trsLoginBonusRoot	= default;
        [SerializeField]	private Transform	trsMegakinRoot	= default;

        /// <summary>タッチエリアのオブジェクトのインスタンス</summary>
        [SerializeField]	private EventTrigger	touchArea = default;

        /// <summary>次へ進むタップエリアのオブジェクトのインスタンス</summary>
        [SerializeField]	private EventTrigger	touchNextArea = default;
        /// <summary>タッチエリアのオブジェクトのインスタンス</summary>
        [SerializeField]	private EventTrigger	touchBlockArea = default;

        /// <summary>次に戻るタッチエリアのオブジェクトのインスタンス</summary>
        [SerializeField]	private EventTrigger	touchNextBackArea = default;

        /// <summary>ショートスキップ</summary>
        public System.Action	onShortSkip = null;

        /// <summary>
        /// 生成処理
        /// </summary>
        /// <param name="group">グループ</param>
        public static View Create(string group = "login_bonus")
        {
            // Created with no parent on Layer.Overlay; Setup then hides the touch area before the
            // view is returned.
            var view = Manager.Create<View>("Prefabs/LoginBonus/login_bonus", null, group, null, Layer.Overlay, true);
            view.Setup();
            return( view );
        }

        /// <summary>
        /// ルートオブジェクトの取得
        /// </summary>
        /// <returns>LoginBonusRoot</returns>
        public Transform GetLoginBonusRoot()
        {
            return trsLoginBonusRoot;
        }

        /// <summary>
        /// メガキンルートオブジェクト
        /// </summary>
        /// <returns>MegakinRoot</returns>
        public Transform GetMegakinRoot()
        {
            return trsMegakinRoot;
        }

        /// <summary>
        /// 操作のブロック
        /// </summary>
        /// <param name="enable">True:ブロック / False:解除</param>
        public void SetLoginBonusTouchBlock(bool enable)
        {
            touchBlockArea.gameObject.SetActive(enable);
        }

        /// <summary>
        /// タッチ待ち
        /// </summary>
        /// <param name="iSkip">スキップ可能か</param>
        public IEnumerator WaitForTouch(ISkip iSkip = null)
        {
            bool	isDone = false;

            // Each call replaces onClick, so only the most recent waiter is released by a tap.
            touchArea.gameObject.SetActive( true );
            touchArea.onClick = ()=>
                {
                    isDone = true;
                };

            while( ! isDone )
            {
                // A skip ends the wait without a touch; either way the cleanup below runs.
                if( ( iSkip != null ) && iSkip.IsSkip )
                {
                    break;
                }
                yield return( null );
            }

            // The handler is cleared and the area hidden after both touch and skip, so stray taps
            // do nothing afterwards.
            touchArea.onClick = null;
            touchArea.gameObject.SetActive( false );
            yield break;
        }

        /// <summary>
        /// 次へ進むタップエリアの有効状態を変更する
        /// </summary>
        public void EnableTouchNextFront( bool enable )
        {
            if( enable )
            {
                // 次へ進むタップエリアの有効化
                touchNextArea.gameObject.SetActive( true );
                // The lambda reads onShortSkip at tap time, so a handler assigned after enabling
                // still receives taps; a null handler is skipped.
                touchNextArea.onClick = ()=>
                    {
                        this.onShortSkip?.Invoke();
                    };
            }
            else
            {
                // 次へ進むタップエリアの無効化
                touchNextArea.onClick = null;
                // The handler is removed as well as hidden, so the area stays inert until enabled
                // again.
                touchNextArea.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// 次へ戻るタップエリアの有効状態を変更する
        /// </summary>
        /// <param name="enable">true: 表示する / false: 表示しない</param>
        public void EnableTouchNextBack( bool enable )
        {
            if( enable )
            {
                // 次へ戻るタップエリアの有効化
                touchNextBackArea.gameObject.SetActive( true );
                // Behaves exactly like the front area; both sides raise the same onShortSkip.
                touchNextBackArea.onClick = ()=>
                    {
                        this.onShortSkip?.Invoke();
                    };
            }
            else
            {
                // 次へ戻るタップエリアの無効化
                touchNextBackArea.onClick = null;
                touchNextBackArea.gameObject.SetActive( false );
            }
        }

        #region Private
        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup()
        {
            this.touchArea.gameObject.SetActive( false );
        }
        #endregion
    }

}   // namespace
