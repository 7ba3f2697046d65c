/*
 * Renders one helper row. A null helper shows the skip layout with the decide button. Otherwise
 * the row shows login age, devil icon, name, rank, player status, message, fame reward, optional
 * exp text and lock state. Setup plays the "entry" animation and Refresh plays "stay"; both share
 * _Setup, which rebinds listeners each time so closures capture the current helper. Clicks on both
 * the decide and lock buttons forward the helper to onClick, leaving acceptance to the owner.
 */
using System;
using TALVORA.Common.Time;
using TALVORA.uGUI;
using TALVORA.Text;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Game.Helper;
using Peltevex.Http.Party;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Friend;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Helper
{
	public class ItemView : MonoBehaviour
	{
		public System.Action<SCHelper> onClick = null;
		public System.Action<SCHelper> onClickDevil = null;
		public System.Action<SCHelper> onLongPressDevil = null;

		public System.Action<SCFriend> onFriend = null;

		/* ==============================================
            private
           ============================================== */
		[SerializeField]
		private Text txtLoginTime;
		[SerializeField]
		private Text txtHelperName;
		[SerializeField]
		private Text txtHelperRankName;
		[SerializeField]
		private Text txtMsg;
		[SerializeField]
		private TextWithRawImage txtPoint;
		[SerializeField]
		private Button btn;
		[SerializeField]
		private Text txtDecide;
		[SerializeField]
		private Button btnLock;
		[SerializeField]
		private Text txtLock;
		[SerializeField]
		private Transform trsDevilRoot;
		[SerializeField]
		private Transform trsPlayerRoot;
		[SerializeField]
		private Transform trsTutorialNode;
		[SerializeField]
		private GameObject goContents;
		[SerializeField]
		private GameObject goSkip;
		[SerializeField]
		private Animator anim;
        [SerializeField]
        private Text txtExpDesc;

        /// <summary>
        /// devilView is created once and refreshed afterwards, while playerView is destroyed and
        /// recreated on each _Setup.
        /// </summary>
        private IconSBtnView devilView;
        private PlayerStatusView playerView;

        /* ==============================================
            property
           ============================================== */
        public Transform TutorialNode { get { return trsTutorialNode; } }

        /* ==============================================
            public
           ============================================== */
        public void Setup(SCHelper helper, int exp)
        {
            _Setup(helper, exp);
            anim.SetTrigger("entry");
        }

         public void Refresh(SCHelper helper, int exp)
        {
            _Setup(helper, exp);
            anim.SetTrigger("stay");
        }

        private void _Setup(SCHelper helper, int exp)
        {
            // Listeners are removed before adding, so repeated refreshes don't stack handlers
            // holding stale helpers.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate ()
            {
                if (this.onClick != null)
                    this.onClick(helper);
            });
            // Skip layout: only the decide button is shown, and clicking it passes null to
            // onClick.
            if(helper == null) {
                goContents.SetActive(false);
                goSkip.SetActive(true);
                txtDecide.gameObject.SetActive(true);
                txtLock.gameObject.SetActive(false);
                btn.gameObject.SetActive(true);
                btnLock.gameObject.SetActive(false);
            }
            else {
                goContents.SetActive(true);
                goSkip.SetActive(false);
                // ログイン時間
                if (helper.friend != null) {
                    // The thresholds treat the difference as milliseconds. For example, 90 minutes
                    // (5,400,000) is past the hour mark (3,600,000) but under a day, so it shows 1
                    // hour, truncated.
                    var logined_time = TALVORA.Common.Time.Manager.clientTime - helper.friend.login_ts;
                    if (logined_time < 1 * 60 * 60 * 1000) {// 1時間以内
                        int t = (int)(logined_time / (60 * 1000));
                        txtLoginTime.text = TALVORA.Text.Manager.GetText("friend_logintime_min", t);
                    } else if (logined_time < 24 * 60 * 60 * 1000) {// 1日以内
                        int t = (int)(logined_time / (60 * 60 * 1000));
                        txtLoginTime.text = TALVORA.Text.Manager.GetText("friend_logintime_hour", t);
                    } else {// 1日以上
                        int t = (int)(logined_time / (24 * 60 * 60 * 1000));
                        txtLoginTime.text = TALVORA.Text.Manager.GetText("friend_logintime_day", t);
                    }
                }

                // 悪魔
                if(helper.friend != null) {
                    if(this.devilView == null) {
                        this.devilView = IconSBtnView.Create(helper.friend.helper, this.trsDevilRoot, null);
                    } else {
                        this.devilView.Refresh(helper.friend.helper);
                    }
                    // Handlers are reassigned each time so they pass the current helper; the devil
                    // argument is ignored.
                    this.devilView.onClick = delegate (Peltevex.Http.Devil.SCDevil d)
                    {
                        if (this.onClickDevil != null)
                            this.onClickDevil(helper);
                    };
                    this.devilView.onLongPress = delegate (Peltevex.Http.Devil.SCDevil d)
                    {
                        if (this.onLongPressDevil != null)
                            this.onLongPressDevil(helper);
                    };

                    this.txtHelperName.text = helper.friend.name;
                    this.txtHelperRankName.text = helper.friend.rank_name;

                    // プレイヤーステータス
                    var friend = helper.friend;
                    // The old status view is destroyed before creating the new one, so only one
                    // sits under trsPlayerRoot.
                    if(this.playerView != null) {
                        Destroy(this.playerView.gameObject);
                        this.playerView = null;
                    }
                    this.playerView = PlayerStatusView.Create(friend.rank, friend.summoner_id, this.trsPlayerRoot, friend.lv, 1, 1, delegate ()
                    {
                        this.onFriend(friend);
                    });

                    // An empty message clears the text, and newlines are
                    // stripped to keep it on one line.
                    if (!string.IsNullOrEmpty(helper.friend.msg)) {
                        txtMsg.text = helper.friend.msg.Replace("\n", "");
                    } else {
                        txtMsg.text = "";
                    }

                }
                // 褒賞要請時にもらえる名声
                {
                    // Cleared first so the new icon and number text replace the previous content.
                    this.txtPoint.Clear();
                    TextManager.SetText(txtPoint, "game_icon_num", "item_ic_fame", helper.fame.ToString());
                }
                // Only the exp variant receives a positive exp; otherwise the label keeps its
                // prefab or earlier text.
                if (this.txtExpDesc != null && exp > 0) {
                    this.txtExpDesc.text = TALVORA.Text.Manager.GetText("helper_exp_msg", exp);
                }

                // For a locked helper, the decide button is swapped for the lock button, which
                // still forwards the helper to onClick.
                if (helper.is_lock) {
                    txtDecide.gameObject.SetActive(false);
                    txtLock.gameObject.SetActive(true);
                    btn.gameObject.SetActive(false);
                    btnLock.gameObject.SetActive(true);
                    // Listeners are cleared for the same reason as btn, so a reused row binds only
                    // the current helper.
                    btnLock.onClick.RemoveAllListeners();
                    btnLock.onClick.AddListener(delegate ()
                    {
                        if (this.onClick != null) {
                            this.onClick(helper);
                        }
                    });
                } else {
                    txtDecide.gameObject.SetActive(true);
                    txtLock.gameObject.SetActive(false);
                    btn.gameObject.SetActive(true);
                    btnLock.gameObject.SetActive(false);
                }
            }
        }
    }
}
