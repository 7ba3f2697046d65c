/*
 * Plays an FAQ sequence as coroutines, each of which sets an animator trigger, waits for a
 * numbered event from animFaqEvent and records the phase in mode. While a coroutine waits,
 * touchArea is live and calls onShortSkip, and each frame CheckShortSkip speeds the animator up
 * once iSkip reports a short skip. Screenshots alternate between two RawImages: DispSS loads into
 * the hidden one and swaps them on the change event. DispSS runs only after EntryTopic or a
 * previous DispSS has left mode at TOPIC_STAY. Every waiting coroutine replaces
 * animFaqEvent.onEvent, so only one should run at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.LoginBonus;
using Peltevex.Sys.UI;
using Peltevex.Common.Animation;
using Peltevex.Utility;

namespace Peltevex.Game.Faq
{
    /// <summary>
    /// FAQビュー
    /// </summary>
    public class FaqView : MegakinView
    {
        //-------------------------------------------------------
        // 列挙型
        //-------------------------------------------------------

        /// <summary>
        /// アニメータのFAQイベント名
        /// </summary>
        const int ANIM_FAQ_EVENT_CHANGE_SS      = 1;
        const int ANIM_FAQ_EVENT_CHANGE_SS_DONE = 2;
        const int ANIM_FAQ_EVENT_START_ENTRY_DONE = 3;
        const int ANIM_FAQ_EVENT_TOPIC_ENTRY_DONE = 4;
        /// <summary>
        /// OutFaq and SkipFaq both finish on this event, although they fire different triggers.
        /// </summary>
        const int ANIM_FAQ_EVENT_OUT = 5;


        /// <summary>
        /// モード
        /// </summary>
        enum Mode
        {
            NONE,                       // なんでもない
            CREATE,                     // シーン生成
            ENTRY,                      // エントリー演出
            ENTRY_STAY,                 // エントリー演出待機
            TOPIC,                      // 話題
            TOPIC_STAY,                 // 話題待機
            SS_LOAD,                    // SSロード
            SS,                         // SS
            OUT,                        // アウト演出
            END,                        // コンテンツ終了
        }

        //-------------------------------------------------------
        // 宣言
        //-------------------------------------------------------

        //-----------------
        // その他
        
        public System.Action onSkip;                        // スキップ時
        /// <summary>
        /// Called when touchArea is touched during an animated phase; the speed-up itself happens
        /// only when iSkip reports IsShortSkip.
        /// </summary>
        public System.Action onShortSkip;                   // 短縮スキップ時

        //-----------------
        // インスペクタ

        [SerializeField]
        Animator animFaq;                                           // FAQアニメーター
        [SerializeField]
        EventReceiver animFaqEvent;                                 // FAQアニメータのイベント
        
        [SerializeField]
        RawImage            rimgSS0;                            // SS画像0  
        [SerializeField]
        RawImage            rimgSS1;                            // SS画像1
        [SerializeField]
        Text                txtFaqTitle;                        // Faqタイトル
        [SerializeField]
        Transform           trsSkipRoot;                        // スキップルート
        /// <summary>
        /// Shared by short skip and WaitForTouch; each turns it on for its wait and off afterwards.
        /// </summary>
        [SerializeField]
        EventTrigger        touchArea;                          // タッチ判定

        BtnSkipView btnSkip;                                    // スキップボタン
        Mode mode;                                              // モード
        /// <summary>
        /// 0 means rimgSS0 is the visible image and 1 means rimgSS1; Setup leaves it at 1.
        /// </summary>
        int idxRimg;                                            // RawImageインデックス

        //-------------------------------------------------------
        // 静的メソッド
        //-------------------------------------------------------

        
        /// <summary>
        /// 生成する
        /// </summary>
        /// <param name="group">シーングループ</param>
        /// <returns>ビュー</returns>
        public static FaqView Create(string group)
        {
            // Created on the overlay layer with no parent transform; Setup then prepares the
            // images and the skip button.
            FaqView v = Manager.Create<FaqView>("Prefabs/Faq/faq_ui", null, group, null, TALVORA.uGUI.Layer.Overlay);
            v.Setup();
            return v;
        }

        //-------------------------------------------------------
        // メソッド
        //-------------------------------------------------------

        /// <summary>
        /// 破棄する
        /// </summary>
        public void Destory()
        {
            Object.Destroy(gameObject);
        }

        /// <summary>
        /// Faq入場
        /// </summary>
        /// <param name="iSkip"></param>
        /// <returns></returns>
        public IEnumerator EntryFaq(ISkip iSkip)
        {
            bool isDone = false;
            // Replaces any previous handler; only the start-entry event ends the wait, and other
            // events are ignored.
            animFaqEvent.onEvent = (int d) => {
                if (d == ANIM_FAQ_EVENT_START_ENTRY_DONE)
                {
                    isDone = true;
                }
            };

            mode = Mode.ENTRY;
            animFaq.SetTrigger("start_entry");
            EnableShortSkip(true);
            // Polled each frame, so a short skip requested mid-animation speeds up the rest of it.
            while (!isDone)
            {
                CheckShortSkip(iSkip);
                SyncSpineColor(false, 1); 
                yield return null;
            }
            // Turning short skip off also restores normal animator speed for the next phase.
            EnableShortSkip(false);
            SyncSpineColor(true, 1);
            animFaqEvent.onEvent = null;
            mode = Mode.ENTRY_STAY;
        }

        /// <summary>
        /// 話題入場
        /// </summary>
        /// <param name="iSkip"></param>
        /// <returns></returns>
        public IEnumerator EntryTopic(ISkip iSkip)
        {
            bool isDone = false;
            animFaqEvent.onEvent = (int d) => {
                if (d == ANIM_FAQ_EVENT_TOPIC_ENTRY_DONE)
                {
                    isDone = true;
                }
            };

            mode = Mode.TOPIC;
            animFaq.SetTrigger("topic_entry");
            EnableShortSkip(true);
            while (!isDone)
            {
                CheckShortSkip(iSkip);
                yield return null;
            }
            EnableShortSkip(false);
            animFaqEvent.onEvent = null;
            mode = Mode.TOPIC_STAY;
        }


        /// <summary>
        /// SS表示
        /// </summary>       
        /// <param name="ss"></param>
        public IEnumerator DispSS(string ss, ISkip iSkip)
        {
            // Called in any other phase, including while another DispSS is running, it returns at
            // once without loading anything.
            if (mode != Mode.TOPIC_STAY)
            {
                yield break;
            }

            mode = Mode.SS_LOAD;
            // The image is requested into the hidden RawImage before the transition starts, so the
            // change event reveals the newly requested image.
            LoadSS(ss, GetBackRimg());

            // SSを切り替え、表示されるまで待つ
            //------------
            bool isDone = false;
            bool isChange = false;
            animFaqEvent.onEvent = (int d) => {
                if (d == ANIM_FAQ_EVENT_CHANGE_SS)
                {
                    // RawImage切り替え
                    if (!isChange) {
                        isChange = true;
                        ChangeRimg();
                    }  
                } else if (d == ANIM_FAQ_EVENT_CHANGE_SS_DONE)
                {
			        isDone = true;
                }
            };

            mode = Mode.SS;
            animFaq.SetTrigger("topic_change");
            EnableShortSkip(true);
            while (!isDone)
            {
                CheckShortSkip(iSkip);
                yield return null;
            }
            EnableShortSkip(false);
            animFaqEvent.onEvent = null;
            // Returning to TOPIC_STAY lets the next DispSS run.
            mode = Mode.TOPIC_STAY;
        }

        /// <summary>
        /// アウトフレーム
        /// </summary>
        public IEnumerator OutFaq(ISkip iSkip)
        {
            bool isDone = false;
            animFaqEvent.onEvent = (int d) => {
                if (d == ANIM_FAQ_EVENT_OUT)
                {
                    isDone = true;
                }
            };

            mode = Mode.OUT;
            animFaq.SetTrigger("out");
            EnableShortSkip(true);
            while (!isDone)
            {
                CheckShortSkip(iSkip);
                SyncSpineColor(false, 1); 
                yield return null;
            }
            EnableShortSkip(false);
            SyncSpineColor(true, 0);
            animFaqEvent.onEvent = null;
            // END is never TOPIC_STAY, so DispSS does nothing after the sequence has gone out.
            mode = Mode.END;
        }


        /// <summary>
        /// スキップ
        /// </summary>
        public IEnumerator  SkipFaq()
        {
            bool isDone = false;
            animFaqEvent.onEvent = (int d) => {
                if (d == ANIM_FAQ_EVENT_OUT)
                {
                    isDone = true;
                }
            };

            mode = Mode.OUT;
            // Unlike OutFaq, it enables no short skip and ignores iSkip, waiting only for the out
            // event.
            animFaq.SetTrigger("skip");
            while (!isDone)
            {
                SyncSpineColor(false, 1); 
                yield return null;
            }
            SyncSpineColor(true, 0);
            animFaqEvent.onEvent = null;
            mode = Mode.END;
        }

        /// <summary>
        /// FAQタイトル設定
        /// </summary>
        /// <param name="ab_title"></param>
        public void SetTitle(string ab_title)
        {
            // ab_title is a text key looked up through the text manager, not the displayed string
            // itself.
            txtFaqTitle.text = TALVORA.Text.Manager.GetText(ab_title);
        }
        /// <summary>
        /// タッチして待つ
        /// </summary>
        /// <param name="iSkip"></param>
        /// <returns></returns>
        public IEnumerator  WaitForTouch(ISkip iSkip)
        {
            bool isDone = false;
            touchArea.gameObject.SetActive(true);
            // Overwrites any short-skip handler on touchArea. The wait ends on a touch or when
            // iSkip reports IsSkip, and with a null iSkip only a touch ends it.
            touchArea.onClick = () => {
                isDone = true;
            };

            // 待機
            while (!isDone)
            {
                if (iSkip != null && iSkip.IsSkip)
                {
                    break;
                }
                yield return null;
            }

            touchArea.onClick = null;
            // The touch area is turned off on both exits, so it does not linger over the next
            // phase.
            touchArea.gameObject.SetActive(false);
        }


        /// <summary>
        /// スキップボタンの表示非表示を切り替える
        /// </summary>
        /// <param name="enable"></param>
        public void  EnableSkip(bool enable)
        {
            // Does nothing before Setup has created the button; otherwise it hides and disables
            // the button together, so a hidden button cannot still take clicks.
            if (btnSkip != null)
            {
                btnSkip.gameObject.SetActive(enable);
                btnSkip.Btn.interactable = enable;
            }
        }

        /// <summary>
        /// シーンのセットアップ
        /// </summary>
        void Setup()
        {
            base.Setup();
            // idxRimg starts at 0 and ChangeRimg flips it to 1, so rimgSS1 is shown first; the
            // first DispSS loads into rimgSS0 and then swaps to it.
            mode = Mode.CREATE;
            idxRimg = 0;
            ChangeRimg();
            // The skip button reads onSkip at click time, so onSkip can be assigned after Create;
            // the button starts hidden and non-interactable.
            btnSkip = BtnSkipView.Create(() => { 
                if (onSkip != null)
                {
                    onSkip();
                }
            }, trsSkipRoot);    
            EnableSkip(false);
        }


        /// <summary>
        /// 表裏交換
        /// </summary>
        void ChangeRimg()
        {
            // XOR with 1 toggles between 0 and 1 (for example, 1 becomes 0), and exactly one
            // RawImage stays enabled.
            idxRimg = idxRimg ^ 1;
            rimgSS0.enabled = (idxRimg == 0);
            rimgSS1.enabled = (idxRimg == 1);
        }

        /// <summary>
        /// 裏側のRawImageを取得
        /// </summary>
        RawImage GetBackRimg()
        {
            // Returns whichever RawImage ChangeRimg has disabled.
            return (idxRimg == 0)? rimgSS1 : rimgSS0;
        }

        /// <summary>
        /// SS切り替え
        /// </summary>        
        /// <param name="ss"></param>
        /// <param name="rimg"></param>
        void LoadSS(string ss, RawImage rimg)
        {
            // The screenshot name is turned into a file path in the FAQ screenshot icon category
            // before the image is requested.
            string path = Static.GetImageFilePath(Static.Icon.FaqSS, ss);
            ImageLoader.Request(rimg, path);
        }

        /// <summary>
        /// 短縮スキップ
        /// </summary>
        void SetShortSkip()
        {
            // At 1000 times speed, one frame at 60 fps advances about 16 seconds of animation, so
            // the running clip reaches its end event almost at once.
            animFaq.speed = 1000;
        }
        /// <summary>
        /// 短縮スキップ解除
        /// </summary>
        void ResetShortSkip()
        {
            animFaq.speed = 1;
        }

        /// <summary>
        /// 短縮スキップを有効
        /// </summary>
        void EnableShortSkip(bool enable)
        {
            if (enable)
            {
                // Speed is reset on both enable and disable, so each phase starts at normal speed
                // even if the previous one was sped up.
                ResetShortSkip();
                touchArea.gameObject.SetActive(true);
                touchArea.onClick = () => {
                    if (onShortSkip != null)
                    {
                        onShortSkip();
                    }
                };
            } else{
                ResetShortSkip();
                touchArea.onClick = null;
                touchArea.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// 短縮スキップチェック
        /// </summary>
        /// <param name="iSkip"></param>
        void CheckShortSkip(ISkip iSkip)
        {
            // A null iSkip turns short skip off. Once IsShortSkip is set, the speed is set again
            // each frame, which has no further effect.
            if (iSkip != null && iSkip.IsShortSkip)
            {
                SetShortSkip();
            }
        }
    }
}
