/*
 * Top-level party edit screen that pages between parties with a two-page carousel. Create loads
 * the screen and two ItemView pages, and only the page at index current stays active. Setup fills
 * the current page with the chosen party, wires the shift buttons to play slide animations and
 * report the neighbouring party index, and forwards every page event to this view's own callbacks.
 * isSliding blocks further shifts until the animator's event receiver reports the end of a slide,
 * which hides the non-current page and raises onSlided. Change moves current to the other page
 * before Setup, so the other page receives the new party.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Game.Battle;
using static Peltevex.Game.Party.Model;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Utility.MVC;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Summoner;
using Peltevex.Http.SummonerSkill;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit
{
    public class View : Peltevex.Utility.MVC.View
    {
        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public Action<int> onShiftBack;
        public Action<int> onShiftNext;

        public Action<Http.Summoner.SCSummoner> onClickSummoner;
        public Action<Http.Summoner.SCSummoner> onLongPressSummoner;
        public Action<int, SCDevil> onClickDevil;
        public Action<SCDevil, Party.Model.Party> onLongPressDevil;
        public Action<Http.DevilSkill.SCBD> onClickDevilSkill;
        public Action<Http.Summoner.SCSummoner, Http.SummonerSkill.SCBD> onClickSummonerSkill;

        /// <summary>
        /// Raised from the animation end event, after the non-current page has been hidden.
        /// </summary>
        public Action onSlided;
        public Action<int> onClickPartyIndex;

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public static View Create(Party.Model.Party[] parties, int idx, string user_name = "")
        {
            // The screen is created with no parent transform.
            View view = Manager.Create<View>("Prefabs/Edit/edit_ui", null, "edit");
            for (int i = 0; i < view.itemViewArray.Length; ++i)
            {
                // Pages start with a null party, so they are blank until Setup; current is 0 at
                // this point, so page 0 stays active and page 1 is hidden.
                view.itemViewArray[i] = ItemView.Create(null, view.trsViewRootArray[i]);
                if (i != view.current)
                    view.itemViewArray[i].gameObject.SetActive(false);
            }
            view.Setup(parties, idx, user_name);
            return view;
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Change(Party.Model.Party[] parties, int idx, string userName = null)
        {
            // With two pages, current alternates 0, 1, 0. It changes even if Setup then returns
            // early on an out-of-range idx.
            current++;
            if (current >= itemViewArray.Length)
                current = 0;
            Setup(parties, idx, userName);
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Refresh(Party.Model.Party[] parties, int idx)
        {
            // Unlike Setup, this indexes parties[idx] without a range check.
            var item = itemViewArray[current];
            item.Refresh(parties[idx]);
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void End()
        {
            if (!gameObject.activeInHierarchy)
                return;
            for (int i = 0; i < itemViewArray.Length; ++i)
                itemViewArray[i].End();
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Restart()
        {
            if (!gameObject.activeInHierarchy)
                return;
            // The trigger name follows the current page, for example "stay_01" when current is 1.
            string stay = string.Format("stay_{0:D2}", current);
            anim.SetTrigger(stay);
            for (int i = 0; i < itemViewArray.Length; ++i)
                itemViewArray[i].Restart();
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void RefreshDevils(Party.Model.Party party)
        {
            // Out-of-range values for current are ignored.
            if (current < 0 || current >= itemViewArray.Length)
                return;
            itemViewArray[current].RefreshDevils(party);
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void SetActivePartyIndex(bool value)
        {
            for (int i = 0; i < itemViewArray.Length; ++i)
                itemViewArray[i].SetActivePartyIndex(value);
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        private void Setup(Party.Model.Party[] parties, int idx, string user_name)
        {
            // An out-of-range idx makes Setup do nothing, so the button and page callbacks from
            // the previous Setup stay in place.
            if (idx < 0 || idx >= parties.Length)
                return;

            ItemView view = itemViewArray[current];
            view.Refresh(parties[idx], user_name);

            // Shift buttons are wired only when there is another party to move to; with one party
            // they are disabled and hidden.
            if (parties.Length > 1)
            {
                // The delegate is assigned rather than added, so only the page and idx from the
                // latest Setup are captured.
                btnShift.onNext = () =>
                {
                    // Taps during a slide are ignored until the end event clears isSliding.
                    if (isSliding)
                        return;
                    isSliding = true;
                    // Both pages are activated so the incoming page can animate into view
                    // alongside the outgoing one.
                    for (int i = 0; i < itemViewArray.Length; ++i)
                        itemViewArray[i].gameObject.SetActive(true);
                    // The trigger name follows the page being left: "slide_l_00" when current is
                    // 0, "slide_l_01" when it is 1.
                    string slide = string.Format("slide_l_{0:D2}", current);
                    anim.SetTrigger(slide);
                    // view is the page that was current at Setup time; it plays its own slide-left
                    // animation.
                    view.MoveLeft();
                    if (onShiftNext != null)
                        onShiftNext(idx + 1);
                };
                btnShift.onBack = () =>
                {
                    if (isSliding)
                        return;
                    isSliding = true;
                    for (int i = 0; i < itemViewArray.Length; ++i)
                        itemViewArray[i].gameObject.SetActive(true);
                    // This mirrors onNext, with right-hand triggers, and reports idx - 1.
                    string slide = string.Format("slide_r_{0:D2}", current);
                    anim.SetTrigger(slide);
                    view.MoveRight();
                    if (onShiftBack != null)
                        onShiftBack(idx - 1);
                };
            }
            else
            {
                btnShift.Disable();
                btnShift.gameObject.SetActive(false);
            }

            // Only the current page is rewired here; the other page keeps the delegates from when
            // it was last current.
            view.onClickSummoner = (summoner) =>
            {
                if (onClickSummoner != null)
                    onClickSummoner(summoner);
            };
            view.onLongPressSummoner = (summoner) =>
            {
                if (onLongPressSummoner != null)
                    onLongPressSummoner(summoner);
            };
            view.onClickDevil = (pos, devil) =>
            {
                if (onClickDevil != null)
                    onClickDevil(pos, devil);
            };
            view.onLongPressDevil = (devil, party) =>
            {
                if (onLongPressDevil != null)
                    onLongPressDevil(devil, party);
            };
            view.onClickDevilSkill = _sbd =>
            {
                if (onClickDevilSkill != null)
                    onClickDevilSkill(_sbd);
            };
            view.onClickSummonerSkill = (summoner, _sbd) =>
            {
                if (onClickSummonerSkill != null)
                    onClickSummonerSkill(summoner, _sbd);
            };
            view.onClickPartyIndex = _idx =>
            {
                if (onClickPartyIndex != null)
                    onClickPartyIndex(_idx);
            };
            // The receiver's handler is replaced on each Setup, and it closes over no per-call
            // values, so replacing it does not change its behaviour.
            eventReceiver.onEvent = value =>
            {
                // スライド終了.
                isSliding = false;
                // Every page except the current one is deactivated, which undoes the activation
                // done at the start of the slide.
                for (int i = 0; i < itemViewArray.Length; ++i)
                {
                    if (i == current)
                        continue;
                    itemViewArray[i].gameObject.SetActive(false);
                }
                if (onSlided != null)
                    onSlided();
            };
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        [SerializeField] private Transform[] trsViewRootArray;
        [SerializeField] private Animator anim;
        [SerializeField] private ButtonShift btnShift;
        [SerializeField] private EventReceiver eventReceiver;

        /// <summary>
        /// Index of the visible page, 0 or 1, which also selects the animator trigger suffixes.
        /// </summary>
        private int current;
        private ItemView[] itemViewArray = new ItemView[2];
        /// <summary>
        /// Set when a shift starts and cleared by the animation end event.
        /// </summary>
        private bool isSliding;
    }
}
