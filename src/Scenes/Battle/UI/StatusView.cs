/*
 * Builds and drives the row of per-unit status panels in battle. Initialize is a coroutine that
 * destroys the earlier panels and then creates one panel per group member, one per frame, each
 * made against the slot transform with the same index. The array order follows the group order,
 * and the Refresh, Enable and Target methods rely on that when they walk a group by index. Press
 * and click callbacks from every panel are passed on through this view's own onPressed and
 * onClicked actions. Most display methods end by turning tapping back on for all panels; Hide
 * turns it off.
 */
using System;
using System.Collections;
using UnityEngine;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle.UI
{
    public class StatusView : MonoBehaviour
    {
        /// <summary>
        /// Slot anchors. Index i is where panel i is created and also the slot position that rotate
        /// moves panels to, so there must be at least as many entries as group members.
        /// </summary>
        [SerializeField]
        private Transform[] transforms_;
        [SerializeField]
        private float moveDelay;
        /// <summary>
        /// rotate passes moveDulation to each tween as the duration and moveDelay as the start
        /// delay.
        /// </summary>
        [SerializeField]
        private float moveDulation = 0.2f;
        /// <summary>
        /// Stagger between panel entries in Appear. With three panels the delays are 0.5, 0.65 and
        /// 0.8.
        /// </summary>
        private const float entryDelay = 0.15f;
        /// <summary>
        /// Starts as an empty array, so the destroy loop in the first Initialize runs zero times.
        /// </summary>
        private StatusItemView[] itemViews_ = new StatusItemView[0];
        public Action<ModelDevil> onPressed;
        public Action<ModelDevil> onClicked;

        /// <summary>
        /// Flags for the UnitDevil-based Refresh. A new instance means hit, no MP cost, animated;
        /// Refresh uses these defaults when it is given null.
        /// </summary>
        public class UpdateInfo
        {
            private bool isMpCost_ = false;
            private bool isHit_ = true;
            private bool isAnimation_ = true;

            public bool IsHit
            {
                get { return isHit_; }
                set { isHit_ = value; }
            }

            public bool IsMpCost
            {
                get { return isMpCost_; }
                set { isMpCost_ = value; }
            }

            public bool IsAnimation
            {
                get { return isAnimation_; }
                set { isAnimation_ = value; }
            }
        }
        
        /// <summary>
        /// Must be run as a coroutine. Returns after one frame when the group is null, leaving no
        /// panels.
        /// </summary>
        public IEnumerator Initialize(ModelGroup group)
        {
            // 前のモデルを削除
            for (int i = 0; i < itemViews_.Length; i++) { Destroy(itemViews_[i].gameObject); }
            itemViews_ = null;

            if (null == group) {
                yield break;
            }

            // Waits one frame after the Destroy calls, because Unity only removes destroyed
            // objects at the end of the frame; the new panels are then created in a clean slot
            // row.
            yield return null;

            itemViews_ = new StatusItemView[group.Length];

            for (int i = 0; i < group.Length; i++)
            {
                itemViews_[i] = create(group[i], i);
                yield return null;
            }

            // Tapping is switched on only after every panel exists.
            SetItemTapEnable(true);
        }

        /// <summary>
        /// Panel i shows group member i, so the group must not be longer than the panel array.
        /// </summary>
        public void Refresh(ModelGroup group, bool is_hit, bool isMpCost = false,bool isAnimation = true) {
            for (int i = 0; i < group.Length; i++)
            {
                Refresh(i, group[i], is_hit, isMpCost, isAnimation);
            }
        }

        public void Refresh(int index, ModelDevil unit, bool is_hit, bool isMpCost = false, bool isAnimation = true) {
            if (null != itemViews_[index]) {
                itemViews_[index].Refresh(unit, is_hit, isMpCost, isAnimation);
            }
        }

        /// <summary>
        /// Finds the panel by unique ID rather than by index, so the result does not depend on the
        /// panel's position. Enemies and units without a panel are ignored.
        /// </summary>
        public void Refresh(ModelDevil unit, UpdateInfo updateInfo)
        {
            // 敵の場合は処理しない
            if (unit.IsEnemy) { return; }

            var itemView = Array.Find(itemViews_, instance => unit.Uniq == instance.UniqID);
            if (itemView != null)
            {
                if (null == updateInfo) { updateInfo = new UpdateInfo(); }
                itemView.Refresh(unit, updateInfo.IsHit, updateInfo.IsMpCost, updateInfo.IsAnimation);
            }
        }

        /// <summary>
        /// Visits the panels starting at current_active and wraps around. With 3 panels and
        /// current_active 1, the order is 1, 2, 0, so panel 1 goes to slot 0, panel 2 to slot 1 and
        /// panel 0 to slot 2.
        /// </summary>
        public void rotate(int current_active, bool forceMoveUp) {
            for (int i = 0; i < itemViews_.Length; i++) {
				var index = (current_active + i) % itemViews_.Length;

                var view = itemViews_[index];

                var oldPos = view.gameObject.transform.localPosition; // 回転しているので、ローカル位置を入れる考えで
				var oldTrnPos = transforms_[index].localPosition - Vector3.zero; // 回転しているので、ローカル位置を入れる考えで
                // The target is slot i minus the panel's own slot. For example, with slot 0 at
                // (0,0) and slot 1 at (100,0), panel 1 tweens to local (-100,0), which puts it on
                // slot 0.
                var newTrnPos = transforms_ [i].localPosition + (-oldTrnPos); // 回転しているので、ローカル位置を入れる考えで

                var tween = uTools.uTweenPosition.Begin(view.gameObject, oldPos, newTrnPos, moveDulation, moveDelay);
                // With forceMoveUp, every panel moves up when its tween ends. Otherwise every
                // panel except the active one moves down, and the active panel gets no finish
                // action.
                if (forceMoveUp)
                {
                    tween.onFinished.AddListener(view.MoveUp);
                }
                else if(index != current_active)
                {
                    tween.onFinished.AddListener(view.MoveDown);
                }
            }
        }

        public void Appear() {
            float delay = 0.5f;
            foreach (var item in itemViews_)
            {
                item.Appear(delay);
                delay += entryDelay;
            }
            SetItemTapEnable(true);
        }

        public void Show()
        {
            foreach (var item in itemViews_)
            {
                item.Show();
            }
            SetItemTapEnable(true);
        }

        /// <summary>
        /// Finish listeners are cleared first so that a MoveUp or MoveDown queued by rotate cannot
        /// fire after the panels are hidden.
        /// </summary>
        public void Hide()
        {
            for (int i = 0; i < itemViews_.Length;++i)
            {
                var item = itemViews_[i];
                if (item == null)
                {
                    continue;
                }
                var v = item.GetComponent<uTools.uTweenPosition>();
                if (v != null)
                {
                    v.onFinished.RemoveAllListeners();
                }
            }

            foreach (var item in itemViews_)
            {
                if (item != null) { item.Hide(); }
            }
            SetItemTapEnable(false);
        }

        public void MoveUp()
        {
            foreach (var item in itemViews_)
            {
                item.MoveUp();
            }
            SetItemTapEnable(true);
        }

        public void MoveDown()
        {
            foreach (var item in itemViews_)
            {
                item.MoveDown();
            }
            SetItemTapEnable(true);
        }

        /// <summary>
        /// Only the panel at active_index is activated. An index outside the array leaves every
        /// panel deactivated.
        /// </summary>
        public void Active(int active_index)
        {
            for (int i = 0; i < itemViews_.Length; i++)
            {
                if (active_index == i)
                {
                    itemViews_[i].Activate();
                }
                else
                {
                    itemViews_[i].Deactivate();
                }
            }
            SetItemTapEnable(true);
        }

        public void Deactive()
        {
            foreach (var item in itemViews_)
            {
                item.Deactivate();
            }
            SetItemTapEnable(true);
        }

        /// <summary>
        /// Enables the living units' panels and disables the dead ones; EnableDeads does the
        /// reverse. Both index panels by group position.
        /// </summary>
        public void EnableAlives(ModelGroup group)
        {
            if (group == null) { return; }
            for (int i = 0; i < group.Length; i++)
            {
                if (group[i].IsDead()) { itemViews_[i].Disable(); }
                else { itemViews_[i].Enable(); }
            }
        }

        public void EnableDeads(ModelGroup group)
        {
            if (group == null) { return; }
            for (int i = 0; i < group.Length; i++)
            {
                if (group[i].IsDead()) { itemViews_[i].Enable(); }
                else { itemViews_[i].Disable(); }
            }
        }

        /// <summary>
        /// Raises the panels of living units and lowers the dead; TargetActiveDeads does the
        /// reverse.
        /// </summary>
        public void TargetActiveAlives(ModelGroup group)
        {
            if (group == null) { return; }

            for (int i = 0; i < group.Length; i++)
            {
                if (group[i].IsDead()) { itemViews_[i].MoveDown(); }
                else { itemViews_[i].MoveUp(); }
            }
        }

        public void TargetActiveDeads(ModelGroup group)
        {
            if (group == null) { return; }

            for (int i = 0; i < group.Length; i++)
            {
                if (group[i].IsDead()) { itemViews_[i].MoveUp(); }
                else { itemViews_[i].MoveDown(); }
            }
        }

        public void SetTutorialMPBase(int index, string tag)
        {
            // An index past the last panel is ignored.
            if(index >= itemViews_.Length) { return; }
            itemViews_[index].TutorialMPBase.tag = tag;
        }

        /// <summary>
        /// The panel callbacks point at private relays rather than straight at the public actions,
        /// so subscribers that attach to onPressed or onClicked after creation still receive
        /// events.
        /// </summary>
        private StatusItemView create(ModelDevil unit, int index)
        {
            var view = StatusItemView.Create(unit, transforms_[index]);
            view.onPressed = OnPressed;
            view.onClicked = OnClicked;

            return view;
        }

        private void SetItemTapEnable(bool isEnable)
        {
            foreach (var item in itemViews_)
            {
                if (item == null)
                {
                    continue;
                }

                item.SetTapEnable(isEnable);
            }
        }

        /// <summary>
        /// Does nothing when nobody has subscribed.
        /// </summary>
        private void OnPressed(ModelDevil devil)
        {
            if (onPressed != null) { onPressed(devil); }
        }

        private void OnClicked(ModelDevil devil)
        {
            if (onClicked != null) { onClicked(devil); }
        }
    }
}
