/*
 * Presents the guild menu UI prefab. Create instantiates it in the "guild_menu" group, and Setup
 * wires either the leader or the member button set, the badges and the user's avatar icon. Each
 * button listener calls one of the public Action fields through a null check, so Control attaches
 * and detaches behaviour by assigning those fields without touching the buttons. SetAnimation
 * fires an animator trigger and decides which of three canvas groups receives raycasts. IsTop
 * reads the animator state to tell the top panel from member settings, and AvatorFocus and
 * BackFocus retag nodes for the tutorial.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Guild.Menu
{
    /// <summary></summary>
    public class View : Utility.MVC.View
    {
        /// <summary></summary>
        public enum Anim
        {
            /// <summary>
            /// In SetAnimation each value maps to one animator trigger and one raycast pattern over
            /// the leader-top, leader-member and member canvas groups.
            /// </summary>
            EntryLeader = 0,
            OutLeader,
            EntryMember,
            OutMember,
            ChangeMemberSetting,
            BackMemberSetting,
            OutMemberSetting,
            EntryMemberSetting,
        }

        /// <summary></summary>
        public Action onClickAvator; // アバター

        /// <summary></summary>
        public Action onClickSymbol; // 倶楽部エンブレム

        /// <summary></summary>
        public Action onClickSetting; // 倶楽部設定

        /// <summary></summary>
        public Action onClickMember; // 倶楽部メンバー設定

        /// <summary></summary>
        public Action onClickApplicant; // 申請表示

        /// <summary></summary>
        public Action onClickDisband; // 解散

        /// <summary></summary>
        public Action onClickLeave; // 脱退

        /// <summary></summary>
        public Action onClickLeaderSet; // 倶楽部権限委譲

        /// <summary></summary>
        public Action onClickRemove; // 倶楽部除名

        [SerializeField]
        private Transform trsJoinBadgeRoot = null; // バッチ配置

        [SerializeField]
        private GameObject goSettingBadge = null; // 倶楽部設定バッチ

        [SerializeField]
        private Transform trsAvatorRoot = null; // アバター配置

        [SerializeField]
        private Animator anim = null; // アニメーション管理

        [SerializeField]
        private Button btnLeaderSymbol = null; // 倶楽部エンブレム設定ボタン

        [SerializeField]
        private Button btnLeaderSetting = null; // 倶楽部設定ボタン

        [SerializeField]
        private Button btnLeaderMember = null; // 倶楽部会員メンバー設定ボタン

        [SerializeField]
        private Button btnLeaderApplicant = null; // 倶楽部加入申請ボタン

        [SerializeField]
        private Button btnLeaderDisband = null; // 倶楽部の解体ボタン

        [SerializeField]
        private Button btnLeaderLeave = null; // 倶楽部脱退ボタン

        [SerializeField]
        private Button btnLeaderMemberLeaderSet = null; // 倶楽部リーダー権限委譲ボタン

        [SerializeField]
        private Button btnLeaderMemberRemove = null; // 倶楽部メンバー除名ボタン

        [SerializeField]
        private Button btnMemberSetting = null; // 倶楽部設定ボタン（メンバー）

        [SerializeField]
        private Button btnMemberLeave = null; // 倶楽部脱退ボタン（メンバー）

        /// <summary>
        /// Only the group for the visible panel should block raycasts; SetAnimation switches these
        /// three flags together.
        /// </summary>
        [SerializeField]
        private CanvasGroup cvsgLeaderTop = null;

        [SerializeField]
        private CanvasGroup cvsgLeaderMember = null;

        [SerializeField]
        private CanvasGroup cvsgMember = null;

        /// <summary>
        /// Given matGray in Setup when the leader is the guild's only member.
        /// </summary>
        [SerializeField]
        private Image imgLeaderMember = null; // グレー用

        [SerializeField]
        private Material matGray = null; // グレー用

        [SerializeField]
        private GameObject goIgtBack = null; // チュートリアル用

        /// <summary></summary>
        public bool IsTop
        {
            get
            {
                // Reads layer 0 only. True in the four entry and stay states of the leader and
                // general top panels; false in any other state, such as member settings.
                var info = anim.GetCurrentAnimatorStateInfo(0);
                return info.IsName("guild_menu_ui_entry") || info.IsName("guild_menu_ui_stay") || info.IsName("guild_menu_ui_general_entry") || info.IsName("guild_menu_ui_general_stay");
            }
        }

        public int AvatorFocus
        {
            set
            {
                // Focus is set by replacing the node's tag with the tag GetNodeTag returns for
                // value; Control passes 0.
                trsAvatorRoot.tag = Game.Tutorial.Utility.GetNodeTag(value);
            }
        }

        public int BackFocus
        {
            set
            {
                // Same retagging, applied to the tutorial back target that Control focuses when
                // prg is "004".
                goIgtBack.tag = Game.Tutorial.Utility.GetNodeTag(value);
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>View</returns>
        public static View Create(Http.Guild.SCMemberData own, bool isLeader, int joinNum, bool isSettingNew, bool isAlone)
        {
            // The prefab is loaded under the "guild_menu" group, which Scene clears on destroy,
            // and is wired by Setup before it is returned.
            View view = Sys.UI.Manager.Create<View>("Prefabs/Guild/Menu/guild_menu_ui", null, "guild_menu");
            view.Setup(own, isLeader, joinNum, isSettingNew, isAlone);
            return view;
        }

        /// <summary>
        /// アニメーションのセット
        /// </summary>
        /// <param name="anim">アニメーション</param>
        public void SetAnimation(Anim anim)
        {
            // The switch has no default, so a value outside the enum leaves animName null. Then no
            // trigger fires and the raycast flags stay as they were.
            string animName = null;
            switch(anim)
            {
                // Leader entry and back-to-top enable only leader-top. Member-settings change and
                // entry enable only leader-member, and member entry enables only member. Every out
                // state disables all three, so nothing is clickable while the panel leaves.
                case Anim.EntryLeader: animName = "entry_leader"; cvsgLeaderTop.blocksRaycasts = true; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = false; break;
                case Anim.OutLeader: animName = "out_leader"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = false; break;
                case Anim.EntryMember: animName = "entry_member"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = true; break;
                case Anim.OutMember: animName = "out_member"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = false; break;
                case Anim.ChangeMemberSetting: animName = "setting_change"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = true; cvsgMember.blocksRaycasts = false; break;
                case Anim.BackMemberSetting: animName = "setting_back"; cvsgLeaderTop.blocksRaycasts = true; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = false; break;
                case Anim.OutMemberSetting: animName = "setting_out"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = false; cvsgMember.blocksRaycasts = false; break;
                case Anim.EntryMemberSetting: animName = "setting_entry"; cvsgLeaderTop.blocksRaycasts = false; cvsgLeaderMember.blocksRaycasts = true; cvsgMember.blocksRaycasts = false; break;
            }

            if (animName != null)
            {
                this.anim.SetTrigger(animName);
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup(Http.Guild.SCMemberData own, bool isLeader, int joinNum, bool isSettingNew, bool isAlone)
        {
            // Only one button set gets listeners. A leader gets the join badge, six top buttons,
            // and leader-set and remove on the member-settings panel. A member gets setting and
            // leave, with the settings badge shown when IsSettingNew was true.
            if (isLeader)
            {
                Common.UI.Badge.Create(joinNum, trsJoinBadgeRoot);

                // Each listener reads its Action field at click time, so handlers that Control
                // assigns or clears later take effect without rewiring the button.
                btnLeaderSymbol.onClick.AddListener(() => { if (onClickSymbol != null) { onClickSymbol(); } });
                btnLeaderSetting.onClick.AddListener(() => { if (onClickSetting != null) { onClickSetting(); } });
                btnLeaderMember.onClick.AddListener(() => { if (onClickMember != null) { onClickMember(); } });
                btnLeaderApplicant.onClick.AddListener(() => { if (onClickApplicant != null) { onClickApplicant(); } });
                btnLeaderDisband.onClick.AddListener(() => { if (onClickDisband != null) { onClickDisband(); } });
                btnLeaderLeave.onClick.AddListener(() => { if (onClickLeave != null) { onClickLeave(); } });

                btnLeaderMemberLeaderSet.onClick.AddListener(() => { if (onClickLeaderSet != null) { onClickLeaderSet(); } });
                btnLeaderMemberRemove.onClick.AddListener(() => { if (onClickRemove != null) { onClickRemove(); } });

                if (isAlone)
                {
                    imgLeaderMember.material = matGray;
                }
            }
            else
            {
                goSettingBadge.SetActive(isSettingNew);

                btnMemberSetting.onClick.AddListener(() => { if (onClickSetting != null) { onClickSetting(); } });
                btnMemberLeave.onClick.AddListener(() => { if (onClickLeave != null) { onClickLeave(); } });
            }

            var userId = Common.Static.UserID;
            int avator = 0;
            int rank = 0;
            // Without own member data the icon is built with avatar 0 and rank 0.
            if (own != null)
            {
                avator = own.avator_id;
                rank = own.no;
            }
            var avatorView = Game.Guild.DevilIconView.Create(userId, avator, rank, false, trsAvatorRoot);
            // Long press is turned off, and clicks forward to onClickAvator while ignoring the
            // user argument.
            avatorView.EnableLongPress = false;
            avatorView.onClick = _user => { if (onClickAvator != null) { onClickAvator(); } }; 
        }
    }
}
