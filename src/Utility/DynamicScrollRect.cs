/*
 * A ScrollRect that keeps row objects only for rows near the visible window of a long vertical
 * list. An IListAdaptor supplies the row count, heights, tops and spacing, and creates or destroys
 * row objects. On each scroll, a jump of at least one viewport triggers a full scan in relayout; a
 * smaller move rescans only near the live rows in updateLayout. Both feed create, which drops rows
 * outside the new range, adds missing ones at either end and places every live row. initialize
 * must run with an adaptor before scrolling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Peltevex.Utility
{
    public class DynamicScrollRect : ScrollRect
    {
        /// <summary>
        /// Rows are indexed 0 to size()-1. relayout sums height plus spacing from 0, while
        /// updateLayout starts from getTop, so the two agree only when getTop(i) equals that
        /// running sum.
        /// </summary>
        public interface IListAdaptor
        {
            int getOverCount();
            int size();
            float getTotalHeight();
            float getHeight(int index);
            float getTop(int index);
            float getSpacing();
            RectTransform create(int index);
            void destroy(RectTransform rect);
        }

        /// <summary>
        /// Slack that widens the visible band and position deltas against float rounding.
        /// </summary>
        public const float Epsilon = 0.0001f;
        private IListAdaptor adaptor_ = null;
        private struct Item
        {
            public Item(int index, RectTransform rect) { index_ = index; rect_ = rect; }
            public int index_;
            public RectTransform rect_;
        }
        /// <summary>
        /// Live rows, kept in ascending index order and forming a contiguous range after every
        /// create.
        /// </summary>
        private List<Item> items_ = new List<Item>(8);
        /// <summary>
        /// Last normalized y, used by onScroll to measure how far one event moved.
        /// </summary>
        private float prevPosition_;

        public DynamicScrollRect() { }

        /// <summary>
        /// Replacing an adaptor destroys the old rows and drops every onValueChanged listener. The
        /// content is sized to the viewport width and the adaptor's total height before the first
        /// layout.
        /// </summary>
        public void initialize(IListAdaptor adaptor)
        {
            if (adaptor_ != null)
            {
                clear();
                onValueChanged.RemoveAllListeners();
            }
            adaptor_ = adaptor;
            if (adaptor_ != null)
            {
                content.sizeDelta = new Vector2(viewport.rect.width, adaptor_.getTotalHeight());
                relayout();
                onValueChanged.AddListener(onScroll);
            }
            prevPosition_ = normalizedPosition.y;
        }

        public void relayout()
        {
            //** 可視リストの最小、最大のインデックスを取得する
            float top = content.anchoredPosition.y - Epsilon;
            float bottom = top + viewport.rect.height + Epsilon;
            int begin = int.MaxValue;
            int end = int.MinValue;
            float y = 0f;
            for (int i = 0; i < adaptor_.size(); ++i)
            {
                // h is the bottom of row i including its spacing, and a row is kept if it overlaps
                // the band at all. For example, with rows 100 high, spacing 10, top 150 and
                // viewport 200, rows 1 to 3 qualify, and row 4 starts at 440, past 350.
                float h = y + adaptor_.getHeight(i) + adaptor_.getSpacing();
                if (top <= h && y <= bottom)
                {
                    begin = Mathf.Min(begin, i);
                    end = Mathf.Max(end, i);
                }
                y = h;
            }

            // No row overlaps, as with an empty adaptor, so all rows are removed.
            if (end < begin)
            {
                clear();
                return;
            }
            create(begin, end);
        }

        /// <summary>
        /// Rescans only from getOverCount rows before the first live row to before getOverCount
        /// rows past the last, clamped to the list. For example, live rows 10–15 with over-count 3
        /// scan 7 through 17. It falls back to relayout when nothing is live.
        /// </summary>
        public void updateLayout()
        {
            if (items_.Count <= 0)
            {
                relayout();
                return;
            }
            float top = content.anchoredPosition.y - Epsilon;
            float bottom = top + viewport.rect.height + Epsilon;
            int begin = int.MaxValue;
            int end = int.MinValue;
            int index = Mathf.Max(0, items_[0].index_ - adaptor_.getOverCount());
            int last = Mathf.Min(adaptor_.size(), items_[items_.Count - 1].index_ + adaptor_.getOverCount());
            // y starts from the adaptor's top for the first scanned row instead of summing from 0.
            float y = adaptor_.getTop(index);
            for (int i = index; i < last; ++i)
            {
                float h = y + adaptor_.getHeight(i) + adaptor_.getSpacing();
                if (top <= h && y <= bottom)
                {
                    begin = Mathf.Min(begin, i);
                    end = Mathf.Max(end, i);
                }
                y = h;
            }
            if (end < begin)
            {
                clear();
                return;
            }
            create(begin, end);
        }

        /// <summary>
        /// Hands every live row to the adaptor to destroy; the adaptor must be set.
        /// </summary>
        public void clear()
        {
            for (int i = 0; i < items_.Count; ++i)
            {
                adaptor_.destroy(items_[i].rect_);
            }
            items_.Clear();
        }

        private void pushBack(int index)
        {
            var rtf = adaptor_.create(index);
            // SetParent keeps world scale by default, hence the scale reset that follows.
            rtf.SetParent(content);
            rtf.localScale = Vector3.one;
            rtf.SetAsLastSibling();
            items_.Add(new Item(index, rtf));
        }
        private void pushFront(int index)
        {
            var rtf = adaptor_.create(index);
            rtf.SetParent(content);
            rtf.localScale = Vector3.one;
            rtf.SetAsFirstSibling();
            // Inserting at 0 and placing as first sibling keeps items_ and the child order both
            // sorted by index.
            items_.Insert(0, new Item(index, rtf));
        }

        private void create(int start, int end)
        {
            //** 不要のリストを破棄する
            for (int i = 0; i < items_.Count; )
            {
                // Removes in place without advancing i, so the next row shifts into slot i.
                if (items_[i].index_ < start || end < items_[i].index_)
                {
                    adaptor_.destroy(items_[i].rect_);
                    items_.RemoveAt(i);
                }
                else ++i;
            }

            //** リストの無い下部を生成する
            for (int i = start; i <= end; ++i)
            {
                if (items_.Count > 0)
                {
                    // Only indices past the current last row are appended; with no live rows, the
                    // whole range is added here.
                    if (items_[items_.Count - 1].index_ >= i)
                    {
                        continue;
                    }
                }
                pushBack(i);
            }

            //** リストの無い上部を生成する
            for (int i = end; start <= i; --i)
            {
                if (items_.Count > 0)
                {
                    // Walks downward so each prepended row lands ahead of the one before it.
                    if (i >= items_[0].index_)
                    {
                        continue;
                    }
                }
                pushFront(i);
            }
            //** リスト全体の位置を調整する
            if (0 < items_.Count)
            {
                // Puts the content's vertical centre at 0, so a row's y is half the content
                // height, minus its top, minus half its own height. For example, content 1000, top
                // 220 and height 100 give 500 - 220 - 50 = 230.
                float h = content.rect.height * 0.5f;
                for (int i = 0; i < items_.Count; ++i)
                {
                    float th = adaptor_.getHeight(items_[i].index_);
                    float y = h - adaptor_.getTop(items_[i].index_);
                    items_[i].rect_.anchoredPosition = new Vector2(0f, y - 0.5f * th);
                }
            }
        }

        private void onScroll(Vector2 position)
        {
            float pos = normalizedPosition.y;
            // Epsilon keeps dp above zero, so a zero-height content always selects relayout below.
            float dp = Mathf.Abs(pos - prevPosition_) + Epsilon;
            prevPosition_ = pos;

            float r;
            float t = content.rect.height;
            if (Epsilon < t)
            {
                // r is the visible fraction of the content. For example, viewport 400 and content
                // 4000 give 0.1, so a jump from 0.5 to 0.35 triggers a full relayout.
                r = viewport.rect.height / content.rect.height;
            }
            else
            {
                r = 0f;
            }
            if (r <= dp)
            {
                relayout();
            }
            else
            {
                updateLayout();
            }
        }
    }
}
