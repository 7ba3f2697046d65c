//
// 進化後限定ログインボーナスシーン：コントロールクラス
//
using TALVORA.Common;

namespace Peltevex.Scenes.Evolve.EvolveLimitedBonus
{
    /// <summary>
    /// 進化後限定ログインボーナスシーンコントロール.
    /// </summary>
    public class Control : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// シーン.
        /// </summary>
        Scene scene_ = null;

        /// <summary>
        /// Frame view created in OnStart. Its root hosts the page view, and PlayLimited switches
        /// its touch block and next-tap areas around the wait for the player's tap.
        /// </summary>
        Game.LoginBonus.View loginBonusView_ = null;

        //単独ログインボーナスビュー.
        Game.LoginBonus.PageLimitedView view_ = null;

        /// <summary>
        /// 初回呼び出しフラグ
        /// </summary>
        private bool isFirst = true;

        /// <summary>
        /// シーンが評価された
        /// シーンがオーバーレイ等で停止されている間も呼び出されます.
        /// </summary>
        public void OnInit()
        {
        }
        
        public void OnStart()
        {
            // Builds the views only on the first start, so another OnStart call reuses them. Both
            // use the string evolve_limited_bonus, which the scene passes to ClearGroup when it is
            // destroyed.
            if (view_ == null)
            {
                loginBonusView_ = Game.LoginBonus.View.Create("evolve_limited_bonus");
                // The frame must exist first, because the page is placed under its login bonus
                // root.
                view_ = Game.LoginBonus.PageLimitedView.Create(scene_.argument.limited_bonus, loginBonusView_.GetLoginBonusRoot(), "evolve_limited_bonus");
            }
        }

        /// <summary>
        /// シーンの操作が可能になった
        /// </summary>
        public void StartControl()
        {
            // isFirst keeps the sequence from restarting when control is regained after an
            // overlay, so the stamp plays only once.
            if(isFirst)
            {
                isFirst = false;
                StartCoroutine(PlayLimited());
            }
        }
        
        /// <summary>
        /// シーンの操作が不可になった
        /// </summary>
        public void StopControl()
        {
        }

        /// <summary>
        /// シーンが終了する時に呼ばれる
        /// BGM音声開放などの要求リクエストを行うタイミングや非同期処理を待って終了したい場合は
        /// そこで待機するのが良い.
        /// </summary>
        public void OnEnd()
        {

        }

        /// <summary>
        /// シナリオ終了まで再生します。
        /// </summary>
        private System.Collections.IEnumerator PlayLimited()
        {
            yield return view_.Entry();

            yield return view_.PlayStamp();

            // The second stamp plays only when the page view reports a next day.
            if (view_.IsNextDay())
            {
                yield return view_.PlayNextStamp();
            }
            
            // Touch opens only after the stamps finish. The loop below ends when the frame calls
            // onShortSkip.
            loginBonusView_.SetLoginBonusTouchBlock(false);
            loginBonusView_.EnableTouchNextFront(false);
            loginBonusView_.EnableTouchNextBack(true);
            var isDone = false;
            loginBonusView_.onShortSkip = () => {
                isDone = true;
            };

            // Polls once per frame. If onShortSkip is never called, the scene never ends.
            while (isDone == false)
            {
                yield return null;
            }

            // Reverses the three touch settings, in the opposite order, before the exit animation.
            loginBonusView_.EnableTouchNextBack(false);
            loginBonusView_.EnableTouchNextFront(true);
            loginBonusView_.SetLoginBonusTouchBlock(true);
            

            // The scene is left only after Out has finished.
            yield return view_.Out();
            //シーン終了
            scene_.OnNextScene();
        }
    }
}
