/*
 * Queues short notification items and shows them one after another, pushing older ones upward.
 * addItem takes an item from the reserved pool or instantiates the prefab. The derived class fills
 * it from data, and it is appended hidden to the new list. Update moves at most one new item to
 * the display list per addSplitTime_ seconds of unscaled time. It starts that item at the prefab's
 * y and reassigns every shown item's target height. A finished item at the front goes back to the
 * pool. initialize(splitTime, gap) sets the timing and spacing that addItem and Update use.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Common.UI
{
    // 汎用的に利用できるToast
    // 派生クラスを作成して利用する
    public abstract class Toast<T, U, V> : MonoBehaviour where U : ToastItem<U>
                                                         where T : MonoBehaviour
    {
        /// <summary>
        /// Items waiting to be shown, in the order they were added.
        /// </summary>
        private LinkedList<U> newList_      = new LinkedList<U>();
        /// <summary>
        /// Items on screen, oldest first. Only the front one is checked for completion each frame.
        /// </summary>
        private LinkedList<U> dispList_     = new LinkedList<U>();
        /// <summary>
        /// Inactive items kept for reuse instead of being destroyed.
        /// </summary>
        private LinkedList<U> reservedList_ = new LinkedList<U>();

        public GameObject itemPrefab_;
        public Transform  root_;
        private int dispCount_;

        private float time_;
        private float addSplitTime_;
        private float gap_;
        private float moveSpeed_;

        protected abstract void initialize(ref U item, V data);

        public void initialize(float splitTime, float gap)
        {
            addSplitTime_ = splitTime;
            gap_          = gap;
            // Lets an item rise one gap in one split interval. For example, gap 60 and splitTime
            // 0.5 give 120 units per second.
            moveSpeed_    = gap_ / addSplitTime_;
        }

        public static T create(Transform parent, string groupName, string name, string UIPath)
        {
            if (null != parent) {
                var t = parent.Find(name);
                if (null != t) {
                    return t.GetComponent<T>();
                }
            }

            // The path is UIPath immediately followed by name, with no separator added between
            // them.
            string path = SharedStringBuilder.get().Append(UIPath).Append(name).ToString();
            T obj = Manager.Create<T>(path, parent, groupName, null, TALVORA.uGUI.Layer.UI, false);
            obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            obj.transform.localScale    = new Vector3(1, 1, 1);
            return obj;
        }

        public static void destroy(Transform parent, string name)
        {
            var t = parent.Find(name);
            if (null != t) {
                GameObject.Destroy(t.gameObject);
            }
        }

        public void destroy()
        {
            GameObject.Destroy(gameObject);
        }

        public void clear()
        {
            time_ = 0.0f;

            var obj = dispList_.popFront();
            while (null != obj) {
                obj.gameObject.SetActive(false);
                reservedList_.pushFront(obj);
                obj = dispList_.popFront();
            }

            obj = newList_.popFront();
            while (null != obj) {
                obj.gameObject.SetActive(false);
                reservedList_.pushFront(obj);
                obj = newList_.popFront();
            }
            dispCount_ = 0;
        }

        public void addItem(V data)
        {
            U u;
            if (reservedList_.isEmpty()) {
                var obj = GameObject.Instantiate(itemPrefab_, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(root_, true);
                obj.transform.localScale = Vector3.one;
                u = obj.GetComponent<U>();
            }
            else {
                u = reservedList_.popFront();
            }
            u.transform.localPosition = itemPrefab_.transform.localPosition;

            initialize(ref u, data);

            u.gameObject.SetActive(false);
            if (newList_.isEmpty()) {
                // When the queue was empty, the timer is set to a full interval, so the next
                // Update shows this item at once.
                time_ = addSplitTime_;
            }
            newList_.pushBack(u);
        }

        void Update()
        {
            var obj = dispList_.front();
            // At most one finished item is recycled per frame, and only from the front of the
            // display list.
            if (null != obj && obj.isEnd()) {
                obj = dispList_.popFront();
                obj.gameObject.SetActive(false);
                reservedList_.pushFront(obj);
                dispCount_--;
            }

            time_ += Time.unscaledDeltaTime;
            if (addSplitTime_ <= time_) {
                // Subtracting instead of zeroing keeps the leftover time, so the intervals stay
                // evenly spaced.
                time_ -= addSplitTime_;
                if (!newList_.isEmpty()) {
                    var o = newList_.popFront();
                    dispList_.pushBack(o);
                    o.transform.SetAsLastSibling();
                    o.start(itemPrefab_.transform.localPosition.y, moveSpeed_);
                    dispCount_++;

                    // Targets count down from the oldest. With three shown, the oldest goes to
                    // base y + 2*gap, the next to base y + gap and the newest to base y.
                    int cnt = dispCount_ - 1;
                    obj = dispList_.front();
                    while (null != obj) {
                        obj.nextY_ = itemPrefab_.transform.localPosition.y + (cnt * gap_);
                        cnt--;
                        obj = obj.getNext();
                    }
                }
            }
        }
    }
}
