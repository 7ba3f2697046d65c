/*
 * Scrolls event ticker texts one at a time across a panel. Create builds the ticker from its
 * prefab, makes it active, reads the panel width and triggers the entry animation. The caller
 * supplies the texts and then calls Play. Play shows the chosen text at the panel's right edge,
 * and a coroutine moves it left each frame until it has fully passed the left edge. After a short
 * pause the coroutine plays the next index, wrapping to the first, so the texts loop while the
 * coroutine keeps running. An optional italic component skews each position before it is applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TALVORA.uGUI;
using System.Linq;
using Peltevex.Common.UI;
using Peltevex.Utility;

using TALVORA.Common;
using Peltevex.Http.Event;

namespace Peltevex.Game.Event
{

    public class TickerView : MonoBehaviour
    {
        public const string PrefabName = "Prefabs/Event/event_ticker_item";

        [SerializeField]
        Animator animator_;

        [SerializeField]
        Text txtTickerMain_;

        [SerializeField]
        RectTransform rtrsTxtMain_;

        [SerializeField]
        RectTransform rtrsPanel_;

        [SerializeField]
        float tickerMainSpeed_ = 1.2f;

        [SerializeField]
        float nextInterval_ = 0.2f;

        Italic txtItalic_;

        /// <summary>
        /// Must be set through SetTickerText before Play, which indexes into it.
        /// </summary>
        string[] tickerTexts_;

        /// <summary>
        /// Unskewed scroll position; only the skewed copy is written to the transform.
        /// </summary>
        Vector3 currPos = Vector3.zero;

        // 表示エリアの幅
        float tickerPanelWidth_;

        // テキストの幅
        float tickerWidth_;

        // 現在表示しているインデックス
        int currIndex_;
        
        public static TickerView Create(Transform root)
        {
            var tickerView = Peltevex.Sys.UI.Manager.Create<TickerView>(PrefabName, root);
            tickerView.Setup();
            return tickerView;
        }

        public static TickerView CreateWithEvent(Transform root, SCBD[] events)
        {
            // No events means no ticker is built.
            if (events == null || events.Length <= 0)
            {
                return null;
            }
            var tickers = new List<string>();
            foreach (var ev in events)
            {
                // One entry per event, in array order; the ticker strings are added as they are.
                tickers.Add(ev.ticker);
            }
            var tickerView = Create(root);
            // The ticker does not start scrolling until the caller runs Play.
            tickerView.SetTickerText(tickers.ToArray());
            return tickerView;
        }

        public void SetTickerText(string[] tickerTexts)
        {
            tickerTexts_ = tickerTexts;
        }

        public void Play(int index = 0)
        {
            currIndex_ = index;
            // Worked example: with 3 texts, index 3 wraps to 0. With an empty array, index 0 also
            // fails this test, so the indexing below throws.
            if (currIndex_ >= tickerTexts_.Length)
            {
                currIndex_ = 0;
            }
            txtTickerMain_.text = tickerTexts_[currIndex_]; // 現在のインデックスと合わせる
            // The width is measured after the text is assigned, so it reflects this entry's
            // length.
            tickerWidth_ = txtTickerMain_.preferredWidth;
            txtTickerMain_.rectTransform.sizeDelta = new Vector2(txtTickerMain_.preferredWidth, txtTickerMain_.preferredHeight);
            // Each entry starts at the panel's right edge.
            SetPos(new Vector3(tickerPanelWidth_, 0));
            StartCoroutine(TickerMove());
        }

        public void OnEntry()
        {
            animator_.SetTrigger("entry");
        }

        public void OnOut()
        {
            animator_.SetTrigger("out");
        }

        void Setup()
        {
            gameObject.SetActive(true); // なんで非アクティブの状態でPrefabにあるんだ（）
            // The panel width is read once here, so later panel resizes do not change where
            // entries start.
            tickerPanelWidth_ = rtrsPanel_.rect.width;
            // The italic component is optional; without it, positions are used unskewed.
            var italic = txtTickerMain_.GetComponent<TALVORA.uGUI.Italic>();
            if (italic != null)
            {
                txtItalic_ = italic;
            }
            OnEntry();
        }

        private void SetPos(Vector3 pos)
        {
            currPos = pos;
            rtrsTxtMain_.localPosition = GetItalicPos(pos);
        }


        Vector3 GetItalicPos(Vector3 src)
        {
            if (txtItalic_ != null)
            {
                var info = new TALVORA.uGUI.Italic.TransformItalic();
                txtItalic_.GetTransformItalic(out info);
                // The same skew is applied to every position, including the end point of the
                // scroll.
                return info.transform(src);
            }
            return src;
        }

        private IEnumerator TickerMove()
        {
            // The end point puts the whole text left of the origin; the loop compares in the same
            // skewed space it writes.
            var endPos = GetItalicPos(new Vector3(-tickerWidth_, 0));
                
            while (rtrsTxtMain_.localPosition.x > endPos.x)
            {
                // The step is per frame, not per second: 1.2 units per frame is 72 units per
                // second at 60 fps.
                currPos += Vector3.left * tickerMainSpeed_;
                SetPos(currPos);
                yield return null;
            }

            yield return new WaitForSeconds(nextInterval_);
            // Increments the stored index before Play reads it, and Play wraps it to 0 past the
            // last text.
            Play(currIndex_ += 1);
        }
    }
}
