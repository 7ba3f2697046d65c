/*
 * Holds the state the login bonus presentation shares across its steps: the screen view, the
 * current page and its mode, the megakinCtrl_ controller and the skip flags. Pages are built one
 * at a time from the model given to Setup. DestroyLBView removes the current page, and ChangePage
 * rebuilds only when the index differs. Coroutines such as ChangePage, ClosePage and TouchWaitPage
 * pass this object as ISkip, so page views can read IsSkip and IsShortSkip. SetupLBMegakin or
 * SetupFaq must run before anything that uses megakinCtrl_, and SetupLBMegakin must run before
 * anything that builds a page under view_.
 */
using System;
using System.Collections;
using UnityEngine;
using Peltevex.Game.Faq;
using Peltevex.Game.LoginBonus;
using Peltevex.Http.LoginBonus;

namespace Peltevex.Scenes.LoginBonus
{
    /// <summary>
    /// ログインボーナス演出プレイヤー.
    /// コマンドから参照されるビューと、スキップ状態を保持する.
    /// </summary>
    public class LBPlayer : MonoBehaviour, ISkip
    {
        /// <summary>
        /// 表示中のページの種類.
        /// </summary>
        public enum PageMode
        {
            /// <summary>
            /// With NONE or REGULAR, ChangePage only destroys the current page and builds nothing;
            /// regular pages come from SetupRegulerView.
            /// </summary>
            NONE,
            REGULAR,
            EVENT,
            LIMITED,
        }

        public View view_;                          // ログインボーナスビュー
        public PageBaseView pageView_;              // 表示中のページ
        public MegakinControl megakinCtrl_;         // メガキン操作
        public FaqView faqView_;                    // FAQビュー
        public MegakinVideoView megakinVideoView_;  // メガキン動画
        public PageMode pageMode = PageMode.NONE;

        public bool IsRegulerLastDay { get; set; }
        public bool IsEventLastDay { get; set; }

        private Model model_;
        /// <summary>
        /// -1 means no page is shown. ChangePage compares against it to skip rebuilding the page
        /// already shown.
        /// </summary>
        private int pageIndex = -1;                 // 表示中のイベント/タイムリミットの番号
        private bool isSkip = false;
        private bool isShortSkip = false;

        /// <summary>表示所作中断.</summary>
        public bool IsSkip { get { return isSkip; } }

        /// <summary>表示演出短縮.</summary>
        public bool IsShortSkip { get { return isShortSkip; } }

        /// <summary>イベントログインボーナスの数.</summary>
        public int EventNum { get { return model_.LoginBonusEvents == null ? 0 : model_.LoginBonusEvents.Length; } }

        /// <summary>タイムリミットログインボーナスの数.</summary>
        public int LimitedNum { get { return model_.LoginBonusLimited == null ? 0 : model_.LoginBonusLimited.Length; } }

        public void Setup(Model model)
        {
            model_ = model;
        }

        public void ResetSkip()
        {
            isSkip = false;
            isShortSkip = false;
        }

        /// <summary>
        /// A tap shortens only the animation running in that frame; LateUpdate clears it again.
        /// </summary>
        private void OnShortSkip()
        {
            isShortSkip = true;
        }

        private void LateUpdate()
        {
            // Clearing here, after Update and the coroutines resumed by yield return null, limits
            // the flag to the frame it was set in.
            isShortSkip = false;
        }

        /// <summary>
        /// ログインボーナス画面とメガキンの準備.
        /// </summary>
        public IEnumerator SetupLBMegakin()
        {
            if (view_ == null)
            {
                // The view is made once and reused; later calls only rebuild the controller.
                view_ = View.Create();
                view_.onShortSkip = OnShortSkip;
            }
            // FAQの後は前のメガキンが破棄されているので作り直す
            megakinCtrl_ = MegakinControl.Create(view_.GetMegakinRoot());
            // Each touch request runs the view's wait as a coroutine on this object, then calls
            // the controller's callback.
            megakinCtrl_.onRequestTouch = (Action _touched) =>
            {
                StartCoroutine(WaitTouch(view_.WaitForTouch(this), _touched));
            };
            // Returns only after the Spine data is loaded, so callers can yield on this before
            // playing anything.
            yield return new WaitWhile(() => { return !megakinCtrl_.IsSpineLoaded(); });
        }

        /// <summary>
        /// FAQの準備.
        /// </summary>
        public void SetupFaq()
        {
            FaqMegakinControl ctrl = FaqMegakinControl.Create(null, "login_bonus");
            // The FAQ controller replaces megakinCtrl_, so later balloons go through the FAQ view.
            megakinCtrl_ = ctrl;
            faqView_ = ctrl.GetFaqView();
            // This is the only place that sets the full skip, and only ResetSkip clears it.
            faqView_.onSkip = () => { isSkip = true; };
            faqView_.onShortSkip = OnShortSkip;
            ctrl.onRequestTouch = (Action _touched) =>
            {
                StartCoroutine(WaitTouch(faqView_.WaitForTouch(this), _touched));
            };
        }

        private IEnumerator WaitTouch(IEnumerator wait, Action touched)
        {
            yield return wait;
            touched();
        }

        /// <summary>
        /// 吹き出し表示. 退場していたメガキンはここで再び登場する.
        /// </summary>
        public IEnumerator PlayBalloon(string str, string vo, string name, ISkip iSkip)
        {
            // The load is awaited again here because SetupFaq does not wait for it the way
            // SetupLBMegakin does.
            yield return new WaitWhile(() => { return !megakinCtrl_.IsSpineLoaded(); });
            yield return megakinCtrl_.Entry(iSkip);

            string text = TALVORA.Text.Manager.GetText(str);
            // An empty name passes null instead of a looked-up text.
            string charaName = string.IsNullOrEmpty(name) ? null : TALVORA.Text.Manager.GetText(name);
            yield return megakinCtrl_.PlayBalloon(text, vo, charaName, iSkip);
        }

        /// <summary>
        /// 指定秒数待つ. スキップされたら抜ける.
        /// </summary>
        public IEnumerator WaitForSeconds(float seconds, ISkip iSkip)
        {
            float time = 0.0f;
            while (time < seconds)
            {
                // The flag is checked before each frame's wait, so a skip ends the wait at once. A
                // null iSkip always waits the full duration.
                if (iSkip != null && iSkip.IsSkip)
                {
                    yield break;
                }
                time += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// 次へ進むタップエリアの有効化.
        /// </summary>
        public void EnableShortSkip(bool enable)
        {
            // There is nothing to toggle before SetupLBMegakin has made the view.
            if (view_ == null)
            {
                return;
            }
            view_.EnableTouchNextFront(enable);
            view_.EnableTouchNextBack(enable);
        }

        /// <summary>
        /// 通常ログインボーナスのページを作る.
        /// </summary>
        public void SetupRegulerView(SCLoginBonusRegular regular)
        {
            // The current page is destroyed before a new one is made.
            DestroyLBView();
            pageMode = PageMode.REGULAR;
            pageView_ = PageRegularView.Create(regular, view_.GetLoginBonusRoot());
        }

        /// <summary>
        /// 最初のイベントログインボーナスのページを作る.
        /// </summary>
        public void SetupEventViews()
        {
            DestroyLBView();
            pageMode = PageMode.EVENT;
            // With no events, no page is made and pageView_ stays null.
            if (EventNum > 0)
            {
                CreateEventView(0);
            }
        }

        /// <summary>
        /// 最初のタイムリミットログインボーナスのページを作る.
        /// </summary>
        public void SetupLimitedViews()
        {
            DestroyLBView();
            pageMode = PageMode.LIMITED;
            if (LimitedNum > 0)
            {
                CreateLimitedView(0);
            }
        }

        /// <summary>
        /// index番目のページへ切り替える. 作り直したページは登場演出を行う.
        /// </summary>
        public IEnumerator ChangePage(int index)
        {
            // Skips the rebuild and the entry animation when the requested page is already
            // showing.
            if (pageView_ != null && pageIndex == index)
            {
                yield break;
            }

            DestroyLBView();
            if (pageMode == PageMode.EVENT)
            {
                // index must lie within the event array; it is used here without a range check.
                CreateEventView(index);
            }
            else if (pageMode == PageMode.LIMITED)
            {
                CreateLimitedView(index);
            }

            if (pageView_ != null)
            {
                // The tap areas are enabled only while the entry animation runs, so a tap can
                // shorten it.
                EnableShortSkip(true);
                yield return pageView_.Entry(this);
                EnableShortSkip(false);
            }
        }

        /// <summary>
        /// ページの退場演出をして破棄する.
        /// </summary>
        public IEnumerator ClosePage()
        {
            if (pageView_ != null)
            {
                EnableShortSkip(true);
                yield return pageView_.Out(this);
                EnableShortSkip(false);
            }
            // Runs even when there is no page, which still resets pageIndex.
            DestroyLBView();
        }

        /// <summary>
        /// タップされるまで待つ.
        /// </summary>
        public IEnumerator TouchWaitPage()
        {
            if (pageView_ == null)
            {
                yield break;
            }
            EnableShortSkip(true);
            yield return pageView_.TouchWaitPage(this);
            EnableShortSkip(false);
        }

        /// <summary>
        /// 表示中のページを破棄する.
        /// </summary>
        public void DestroyLBView()
        {
            if (pageView_ != null)
            {
                Destroy(pageView_.gameObject);
                pageView_ = null;
            }
            // Resetting pageIndex makes the next ChangePage build a page even for the same index.
            pageIndex = -1;
        }

        private void CreateEventView(int index)
        {
            SCLoginBonusEvent evt = model_.LoginBonusEvents[index];
            PageEventView view = PageEventView.Create(evt, view_.GetLoginBonusRoot());
            view.SetTitle(evt.title_chg);
            pageView_ = view;
            pageIndex = index;
            // It is the last day when the day equals the number of item slots; for example, day 7
            // with 7 items.
            IsEventLastDay = (evt.day == evt.items.Length);
        }

        private void CreateLimitedView(int index)
        {
            // Unlike event pages, limited pages set no last-day flag.
            pageView_ = PageLimitedView.Create(model_.LoginBonusLimited[index], view_.GetLoginBonusRoot(), "login_bonus");
            pageIndex = index;
        }
    }
}
