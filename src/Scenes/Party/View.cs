/*
 * Builds the party list UI from a prefab. Create instantiates it in the "party" UI group, and
 * Setup makes one ItemView per party under the scroll content, wiring each item's callbacks to the
 * view's public actions with that item's index captured. During the in-game tutorial, the tutorial
 * id decides which nodes get a tutorial target tag. The helper icon and the devil and summoner
 * buttons are wired only when buttons are shown; otherwise the button group is hidden. The
 * remaining public methods drive the entry and exit animations, leader marks and scroll position
 * from outside.
 */
using System;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Party;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.Tutorial;
using Peltevex.Sound; //Audio関連
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Sys.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Party
{
    public class View : Utility.MVC.View
    {
        /// <summary>
        /// Creates the prefab in the "party" UI group, so clearing that group removes this view
        /// along with anything else created in it.
        /// </summary>
        public new static View Create(Game.Party.Model.Party[] parties, SCDevil helper, bool isViewButtons, SCInGameTutorial igt, int limit_type = 0, int[] limit_smn_ids = null)
        {
            View view = Sys.UI.Manager.Create<View>("Prefabs/Party/party_ui", null, "party");
            view.Setup(parties, helper, isViewButtons, igt, limit_type, limit_smn_ids);

            return view;
        }

        /// <summary>
        /// Callbacks assigned by the controller; every call site below checks for null, so an unset
        /// action is simply skipped.
        /// </summary>
        public Action onClickDevil;
        public Action onClickSummoner;
        public Action<int> onClickParty;
        public Action<SCDevil> onClickHelper;
        public Action<SCDevil> onLongPressHelper;
        public Action<int> onClickLeader;

        /// <summary>
        /// Receives an item's Text together with that item's index in parties, so the handle name
        /// can be filled in from outside.
        /// </summary>
        public Action<Text, int> onSetHandleName;

        [SerializeField]
        private GameObject goButtons;
        [SerializeField]
        private Button btnDevil;
        [SerializeField]
        private Button btnSummoner;

        [SerializeField]
        private GameObject goSummonerBadge;
        [SerializeField]
        private Transform trsContentRoot;
        [SerializeField]
        private GameObject goHelperLock;
        [SerializeField]
        private Transform trsDevilRoot;
        [SerializeField]
        Animator anim;
        [SerializeField]
        Transform trsHelperTutorialNode;

        /// <summary>
        /// Holds one item per entry in parties, in the same order; the indices sent to onClickParty
        /// and onSetHandleName refer to this order.
        /// </summary>
        private ItemView[] partyViewArray;

        /// <summary>
        /// Helper icon currently shown; SetHelper replaces it whenever it is given a helper with a
        /// nonzero id.
        /// </summary>
        private IconSBtnView devilView;
        /// <summary>
        /// 助っ人登録
        /// </summary>
        public void SetHelper(SCDevil helper)
        {
            // A null helper or an id of 0 leaves any existing icon in place; only the lock state
            // below is refreshed.
            if (helper != null && helper.id != 0)
            {
                if (devilView != null)
                {
                    // The old icon is destroyed first so that repeated calls do not stack icons
                    // under trsDevilRoot.
                    GameObject.Destroy(devilView.gameObject);
                    devilView = null;
                }

                //デビルアイコン
                devilView = IconSBtnView.Create(helper, this.trsDevilRoot);
                // These handlers forward the helper captured here, not the devil argument that the
                // icon passes in.
                devilView.onClick = (SCDevil _devil) =>
                {
                    if (onClickHelper != null) onClickHelper(helper); //デビルをタッチしたとき
                };

                //長押し処理を設定
                devilView.onLongPress = (SCDevil _devil) =>
                {
                    if(onLongPressHelper != null) onLongPressHelper(helper); //長押しされたとき
                };

                //タッチを無効にしている箇所をタッチしたときも入ってしまうので対応
                devilView.onInvalid = (SCDevil _devil) =>
                {
                    if (onClickHelper != null) onClickHelper(helper); //デビルをタッチしたとき
                };
            }

            //ロック解除できていないならタッチ不可に
            if (Common.Context.IsLock(Peltevex.Server.Define.LockMenu.COOP_EDIT))
            {
                // While the co-op edit menu is locked, the lock overlay is shown and the icon
                // stops taking taps and long presses.
                this.goHelperLock.SetActive(true);

                if (this.devilView != null)
                {
                    this.devilView.SetValid(false);
                    //長押しも無効に
                    this.devilView.DisableLongPress();
                }
            }
            else
            {
                // When unlocked, the overlay is hidden and taps and long presses are turned back
                // on, which undoes an earlier locked call.
                this.goHelperLock.SetActive(false);

                if (this.devilView != null)
                {
                    this.devilView.SetValid(true);
                    //長押しも有効に
                    this.devilView.EnableLongPress();
                }
            }
        }

        public void OnOut()
        {
            // Plays the view's exit animation and then each party item's; OnEntry does the same
            // with the entry trigger.
            anim.SetTrigger("out");

            for (int i = 0; i < partyViewArray.Length; i++)
            {
                partyViewArray[i].OnOut();
            }
        }

        public void OnEntry()
        {
            anim.SetTrigger("entry");

            for (int i = 0; i < partyViewArray.Length; i++)
            {
                partyViewArray[i].OnEntry();
            }
        }

        public void SetLeader(int summoner)
        {
            for (int i = 0; i < partyViewArray.Length; i++)
            {
                // Marks as leader exactly the items whose summoner id equals the argument and
                // unmarks the rest; for example, SetLeader(5) marks every item with summoner id 5.
                int smn_id = partyViewArray[i].Party.summoner.id;
                partyViewArray[i].SetLeader(summoner == smn_id);
            }
        }

        public void SetSummonerBadge(bool isBadge)
        {
            if (goSummonerBadge != null)
            {
                goSummonerBadge.SetActive(isBadge);
            }
        }

        /// <summary>
        /// Returns the content's anchored y, or 0 when there is no content root; SetScrollPos
        /// writes the same value back, so a saved position can be restored.
        /// </summary>
        public float GetScrollPos()
        {
            if (trsContentRoot != null)
            {
                return trsContentRoot.GetComponent<RectTransform>().anchoredPosition.y;
            }

            return 0;
        }

        public void SetScrollPos(float pos)
        {
            if (trsContentRoot != null)
            {
                var rect = trsContentRoot.GetComponent<RectTransform>();
                var anchoredPosition = rect.anchoredPosition;
                // Only y changes; the x of the anchored position is kept.
                anchoredPosition.y = pos;
                rect.anchoredPosition = anchoredPosition;
            }
        }

        private void Setup(Game.Party.Model.Party[] parties, SCDevil helper, bool isViewButtons, SCInGameTutorial igt, int limit_type = 0, int[] limit_smn_ids = null)
        {
            // These flags make case 202 tag only the first item with an active leader node and the
            // first item with an active unleader node.
            var is_found_leader_node = false;
            var is_found_unleader_node = false;

            //パーティー
            partyViewArray = new ItemView[parties.Length];
            // The item array is the same length as parties; an empty parties array creates no
            // items, and the later loops then do nothing.
            for (int i = 0; i < parties.Length; i++)
            {
                // Copy of i so each closure below reports its own index instead of the loop's
                // final value.
                int idx = i;

                var info = parties[i];

                partyViewArray[i] = ItemView.Create(info, trsContentRoot);

                //チュートリアル中の特殊対応
                if (igt != null)
                {
                    // The tutorial id picks the targets: 200 tags the first item's party node, 202
                    // tags the leader and unleader nodes, and 204 tags the second item's party
                    // node; other ids tag nothing inside the loop.
                    switch (igt.id)
                    {
                    //サマナーを確認
                    case 200:
                        if (i == 0)
                        {
                            this.partyViewArray[i].TutorialPartyNode.tag = "tutorial_tgt_node_0";
                        }
                        break;
                    //リーダーサマナーを決める
                    case 202:
                        //リーダー設定中なら設定するノードを
                        if (is_found_leader_node == false && this.partyViewArray[i].TutorialLeaderNode.activeSelf)
                        {
                            this.partyViewArray[i].TutorialLeaderNode.tag = "tutorial_tgt_node_0";
                            is_found_leader_node = true;
                        }

                        //リーダー解除中なら解除するノードを
                        if (is_found_unleader_node == false && this.partyViewArray[i].TutorialUnleaderNode.activeSelf)
                        {
                            this.partyViewArray[i].TutorialUnleaderNode.tag = "tutorial_tgt_node_1";
                            is_found_unleader_node = true;
                        }
                        break;
                    //助っ人を確認
                    case 204:
                        if (i == 1)
                        {
                            this.partyViewArray[i].TutorialPartyNode.tag = "tutorial_tgt_node_0";
                        }
                        break;
                    }
                }

                partyViewArray[i].onSetHandleName = (Text _txt) =>
                {
                    if (onSetHandleName != null) onSetHandleName(_txt, idx);
                };

                partyViewArray[i].onClick = () =>
                {
                    if (onClickParty != null) onClickParty(idx);
                };

                partyViewArray[i].onClickLeader = (int summoner) =>
                {
                    if (onClickLeader != null) onClickLeader(summoner);
                };
            }
            // Ids 203 and 201 target nodes outside the item list, so they are checked once after
            // the loop.
            if (igt != null && igt.id == 203) //助っ人の悪魔を確認
            {
                trsHelperTutorialNode.tag = "tutorial_tgt_node_0";
            }
            else if (igt != null && igt.id == 201) //デビルの確認
            {
                btnDevil.tag = "tutorial_tgt_node_0";
            }

            //ボタン表示
            if (isViewButtons)
            {
                //助っ人
                SetHelper(helper);

                //デビル
                btnDevil.onClick.AddListener(() =>
                {
                    if (onClickDevil != null) onClickDevil();
                });

                //サマナー
                btnSummoner.onClick.AddListener(() =>
                {
                    if (onClickSummoner != null) onClickSummoner();
                });
            }
            else
            {
                // When buttons are off, SetHelper is never called and no button listeners are
                // added; the whole button group is hidden instead.
                goButtons.SetActive(isViewButtons);
            }

            //サマナーボタンのバッジ表示
            SetSummonerBadge(false);

            //アニメ開始
            anim.SetTrigger("entry");
        }
    }
}
