/*
 * Builds and refreshes one party page of the edit screen. Create loads the page prefab, creates
 * four devil slots and four battle-order badges under the serialized anchor transforms, then calls
 * the private Setup, which runs Refresh and plays the entry animation. Refresh redraws the
 * summoner panel, the devil slots and their battle order, rebuilds the summoner skill list and
 * rewires the party index toggles. Every closure it builds captures the party passed to that
 * Refresh. The outer edit View assigns this page's public callbacks and forwards them to its own
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Battle;
using static Peltevex.Game.Party.Model;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit
{
    public class ItemView : MonoBehaviour
    {
        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public Action<Http.Summoner.SCSummoner> onClickSummoner;
        public Action<Http.Summoner.SCSummoner> onLongPressSummoner;
        public Action<int, SCDevil> onClickDevil;
        public Action<SCDevil, Party.Model.Party> onLongPressDevil;
        public Action<Http.DevilSkill.SCBD> onClickDevilSkill;
        public Action<Http.Summoner.SCSummoner, Http.SummonerSkill.SCBD> onClickSummonerSkill;
        public Action<int> onClickPartyIndex;

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public static ItemView Create(Party.Model.Party party, Transform root)
        {
            // View creates pages with a null party; Refresh then returns at once, so the page
            // stays blank until a later Refresh supplies a party.
            ItemView view = Manager.Create<ItemView>("Prefabs/Edit/edit_view", root, "edit");

            // trsDevilArray must have at least as many entries as viewDevilArray, which holds
            // four, or this indexing throws.
            for (int i = 0; i < view.viewDevilArray.Length; ++i)
            {
                view.viewDevilArray[i] = DevilView.Create(view.trsDevilArray[i]);
                // Only the third slot, index 2, gets the tutorial tag.
                if (i == 2)
                    view.viewDevilArray[i].TutorialNode.tag = "tutorial_tgt_node_0";
            }

            for (int i = 0; i < view.viewOrderArray.Length; ++i)
                view.viewOrderArray[i] = OrderView.Create(i + 1, null, view.trsOrderArray[i]);
            view.Setup(party);
            return view;
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Refresh(Party.Model.Party party, string userName = null)
        {
            // A null party leaves the page untouched, including the stored user name.
            if (party == null)
                return;
            // The name is stored before RefreshSummoner so it can serve as the fallback title
            // there; a Refresh called without a name resets it to null.
            this.userName = userName;
            RefreshSummoner(party);
            RefreshDevils(party);
            // Skill entries are destroyed and recreated on each refresh instead of being reused;
            // Unity's Destroy takes effect at the end of the frame.
            foreach (Transform node in trsSkillRoot)
                Destroy(node.gameObject);
            // A summoner with no skill array leaves the skill list empty.
            if (party.summoner.skl != null)
            {
                for (int i = 0; i < party.summoner.skl.Length; ++i)
                {
                    var view = SkillView.Create(party.summoner.skl[i], trsSkillRoot);
                    // The closure reports this Refresh's summoner together with the clicked skill
                    // record.
                    view.onClickSummoner = _sbd =>
                    {
                        if (onClickSummonerSkill != null)
                            onClickSummonerSkill(party.summoner, _sbd);
                    };
                }
            }
            // The loop stops at whichever is shorter, the toggles or the parties; toggles past the
            // party count keep their previous state, text and listeners.
            for (int i = 0; i < partyIndex.Length && i < party.data.Length; ++i)
            {
                // The index is copied into a local so each toggle's closure reports its own party
                // number rather than a shared loop variable.
                int idx = party.data[i].idx;
                // Only the toggle whose party index equals party.Current is switched on here.
                if (idx == party.Current)
                    partyIndex[i].tgl.isOn = true;
                partyIndex[i].tgl.onValueChanged.RemoveAllListeners();
                // The clear above drops every runtime listener on the toggle, so ToggleTextEx's
                // SetListener is called again before the party callback is added.
                partyIndex[i].tgl.GetComponent<ToggleTextEx>().SetListener();
                partyIndex[i].tgl.onValueChanged.AddListener((bool _value) =>
                {
                    // Only a switch to on reports a party, so a toggle being turned off raises
                    // nothing.
                    if (_value && onClickPartyIndex != null)
                        onClickPartyIndex(idx);
                });
                partyIndex[i].txt.text = party.data[i].idx.ToString();
            }
            // The same isGd flag is also passed to every devil slot in RefreshDevils.
            goLock.SetActive(party.isGd);
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void MoveLeft()
        {
            // View.Setup calls MoveLeft on the outgoing page when shifting to the next party, and
            // MoveRight when shifting back.
            anim.SetTrigger("slide_l");
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void MoveRight()
        {
            anim.SetTrigger("slide_r");
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void End()
        {
            // An inactive page skips its out animation, and its slots are not told to End either.
            if (!gameObject.activeInHierarchy)
                return;
            anim.SetTrigger("out");
            for (int i = 0; i < viewDevilArray.Length; ++i)
                viewDevilArray[i].End();
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Restart()
        {
            if (!gameObject.activeInHierarchy)
                return;
            anim.SetTrigger("entry");
            for (int i = 0; i < viewDevilArray.Length; ++i)
                viewDevilArray[i].Restart();
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void RefreshDevils(Party.Model.Party party)
        {
            bsView.Setup(party);
            for (int i = 0; i < viewDevilArray.Length; ++i)
            {
                // Slots past the end of party.Devils get a null devil, which DevilView shows as an
                // empty slot; null entries inside the array look the same.
                SCDevil devil = i < party.Devils.Length ? party.Devils[i] : null;
                int pos = i;
                // The slot passes its own captured position, so this closure forwards it
                // unchanged.
                viewDevilArray[i].onClick = (_pos, _devil) =>
                {
                    if (onClickDevil != null)
                        onClickDevil(_pos, _devil);
                };
                // The party is attached here because a slot knows only its devil.
                viewDevilArray[i].onLongPress = _devil =>
                {
                    if (onLongPressDevil != null)
                        onLongPressDevil(_devil, party);
                };

                if (i < party.Devils.Length)
                    viewDevilArray[i].Setup(devil, pos, party.isGd);
                else
                    viewDevilArray[i].Setup(null, pos, party.isGd);
            }
            // Null devils are left out, so gaps do not use up order numbers. For example, Devils
            // [A, null, B] gives [A, B]; after sorting, badges 1 and 2 show the two devils and
            // badges 3 and 4 are hidden.
            List<SCDevil> tmpDevilList = new List<SCDevil>();
            for (int i = 0; i < party.Devils.Length; ++i)
            {
                if (party.Devils[i] == null)
                    continue;
                tmpDevilList.Add(party.Devils[i]);
            }
            // The badges display devils in the order that SortOrder returns.
            tmpDevilList = Battle.Common.SortOrder(tmpDevilList);
            for (int i = 0; i < viewOrderArray.Length; ++i)
            {
                if (i < tmpDevilList.Count)
                {
                    SCDevil devil = tmpDevilList[i];
                    if (devil != null)
                    {
                        // Order numbers are 1-based, matching the numbers Create gave the badges.
                        int order = i + 1;
                        viewOrderArray[i].gameObject.SetActive(true);
                        viewOrderArray[i].Setup(order, devil);
                    }
                    else if (viewOrderArray[i] != null)
                        viewOrderArray[i].gameObject.SetActive(false);
                }
                else if (viewOrderArray[i] != null)
                    viewOrderArray[i].gameObject.SetActive(false);
            }
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void SetActivePartyIndex(bool value)
        {
            goPartyIndex.SetActive(value);
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        private void Setup(Party.Model.Party party)
        {
            // Used only by Create; with the null party View passes in, only the entry animation
            // takes effect.
            Refresh(party);
            anim.SetTrigger("entry");
        }

        // ------------------------------------------------------------
        // protected.
        // ------------------------------------------------------------
        protected virtual void RefreshSummoner(Party.Model.Party party)
        {
            if (party == null)
                return;
            // Listeners are cleared on each refresh so only closures holding the current party
            // stay registered.
            evtSummoner.onClick.RemoveAllListeners();
            evtSummoner.onClick.AddListener(() =>
            {
                if (onClickSummoner != null)
                    onClickSummoner(party.summoner);
            });
            evtSummoner.onLongPress.RemoveAllListeners();
            evtSummoner.onLongPress.AddListener(() =>
            {
                if (onLongPressSummoner != null)
                    onLongPressSummoner(party.summoner);
            });
            // If no summoner master record is found, the image and both name texts keep their
            // previous values, while the awaken marker and level below are still updated.
            Http.Summoner.SCBD bd = Context.FindSummoner(party.summoner.id);
            if (bd != null)
            {
                ImageLoader.Request(rimgSummoner, Static.GetImageFilePath(Static.Icon.SummonerTall, bd.img));
                txtSummonerName.text = bd.name;
                // The title falls back to the stored user name only when the master name is empty
                // and a user name was given; otherwise the master HN is shown, even if it is
                // empty.
                if (string.IsNullOrEmpty(bd.name) && !string.IsNullOrEmpty(userName))
                    txtSummonerHN.text = userName;
                else
                    txtSummonerHN.text = bd.HN;
            }
            go_smn_awk.SetActive(party.summoner.is_awaken);
            txtSummonerLv.text = party.summoner.level.ToString();
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        [SerializeField] private LongPressEvent evtSummoner;
        [SerializeField] private RawImage rimgSummoner;
        [SerializeField] private Text txtSummonerLv;
        [SerializeField] private Text txtSummonerName;
        [SerializeField] private Text txtSummonerHN;
        [SerializeField] private GameObject go_smn_awk;
        [SerializeField] protected Transform[] trsDevilArray;
        [SerializeField] protected Transform[] trsOrderArray;
        [SerializeField] protected Animator anim;
        [SerializeField] private Transform trsSkillRoot;
        [SerializeField] private GameObject goLock;
        [SerializeField] private Party.BattleSpeedView bsView;
        [SerializeField] private PartyIndex[] partyIndex;
        [SerializeField] private GameObject goPartyIndex;
      
        /// <summary>
        /// Both arrays are fixed at four entries and filled by Create, so every slot and badge
        /// exists before the first Refresh.
        /// </summary>
        protected DevilView[] viewDevilArray = new DevilView[4];
        protected OrderView[] viewOrderArray = new OrderView[4];
        private string userName;

        /// <summary>
        /// Pairs a party index toggle with the label that shows that party's idx.
        /// </summary>
        [Serializable]
        public class PartyIndex
        {
            public Toggle tgl;
            public Text txt;
        }
    }
}
