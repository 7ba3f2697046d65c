/*
 * Shows the Home UI from a prefab in the "home" UI group and passes taps back through the public
 * Action fields that a controller assigns. Setup plays the entry animations on the top-right
 * buttons and wires them, builds the banner pager, badges and the notification area.
 * UpdateNotificationList later rebuilds the notification area in place. Once any notice or gacha
 * offer is shown, the mode_ state machine switches to NoticeTimeUpdate and refreshes their time
 * displays about once per 1000 of clientTime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex;
using Peltevex.Utility;
using Peltevex.Game;
using Peltevex.Http.Home;
using Peltevex.Http.Game;
using Peltevex.Http.Offer;
using Peltevex.Http.Notification;
using Peltevex.Game.Facility;
using Peltevex.Game.PlayerInfo;
using Peltevex.Common.UI;
using Audio = Peltevex.Sys.Sound.BGM.Player;

namespace Peltevex.Scenes.Home
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// SetNotificationList enters NoticeTimeUpdate when it created any notice;
		/// NoticeTimeUpdate_Proc holds the matching per-frame work.
		/// </summary>
		private enum State
		{
			None = 0,
			NoticeTimeUpdate,
		}

		[Serializable]
		private class BtnWithAnim
		{
			public UnityEngine.UI.Button btn;
			public Animator anim;
			public Animator base_anim;
			public Animator base_sub_anim;
			public Transform trs_badge;
		}

		/// <summary>
		/// Each of these is null-checked before it is invoked, so leaving one unassigned makes that
		/// tap do nothing.
		/// </summary>
		public Action onClickPresent = null;
		public Action onClickItemList = null;
		public Action onClickFriend = null;
		public Action<Peltevex.Http.Game.SCTransition> onClickBanner = null;
		public Action onChangeBanner = null;
		public Action onClickGacha = null;
		public Action onClickSPShop = null;

		[SerializeField]
		private Animator animator = null;

		[SerializeField]
		private BtnWithAnim btnPresent = null;
		[SerializeField]
		private BtnWithAnim btnItemList = null;
		[SerializeField]
		private BtnWithAnim btnFriend = null;

		[SerializeField]
		private Transform trsNotificationRoot = null;	// 通常通知のルート
		[SerializeField]
		private Transform trsNotificationSpRoot = null;	// SP告知のルート
		[SerializeField]
		private Transform trsChallengeTaskRoot = null;
		[SerializeField]
		private PageView pageScroll = null;
		[SerializeField]
		private GameObject[] bannerIcon = null;
		[SerializeField]
		private GameObject[] bannerOffIcon = null;

		[SerializeField]
		private Transform trsMissionOrder = null;
		public Transform TrsMissionOrder{ get { return trsMissionOrder; } }
		[SerializeField]
		private Transform trsMissionDaily = null;
		public Transform TrsMissionDaily{ get { return trsMissionDaily; } }
		[SerializeField]
		private Transform trsEventMission = null;
		public Transform TrsEventMission{ get { return trsEventMission; } }

		/** スペシャルショップ遷移ボタン */
		[SerializeField] private Transform trsSpShop;

		/// <summary>
		/// One entry per pager page; UpdateBanner indexes it by page number.
		/// </summary>
		private SCBanner[] banners = null;
		private NoticeOffer[] offer_list = null;
		private NoticeOffer	offer_gacha = null;

		private Game.Notifications.Notification[] notificationList = null;
		private NoticeOffer[] growup_offer_list = null;

		private Mode mode_;
		/// <summary>
		/// The clientTime of the last time refresh. Because it starts at 0, the first refresh
		/// happens on the first NoticeTimeUpdate frame.
		/// </summary>
		private long uploadTime = 0;
		private Badge present_badge = null;

		/// <summary>
		/// Instantiates the prefab into the "home" UI group, the same group Scene clears on
		/// destroy, then runs Setup on it.
		/// </summary>
		public static View Create(int[] devilIds, int friendCount, int presentCount, int missionCount, bool is_gd_open, SCBanner[] banner, SCShortCut shortCut, SCOfferGacha notice_gacha, SCNotification[] notification, bool is_ofr, bool is_new_ofr)
		{
			View cmp = Sys.UI.Manager.Create<View>("Prefabs/Home/home_ui", null, "home");
			cmp.Setup(devilIds, friendCount, presentCount, missionCount, is_gd_open, banner, shortCut, notice_gacha, notification, is_ofr, is_new_ofr);
			return cmp;
		}

		/// <summary>
		/// mode_ is created in Awake so that it exists before the first Update calls proc.
		/// </summary>
		private void Awake()
		{
			this.mode_ = TALVORA.Common.Mode.create<State>(this);
		}

		private void Update()
		{
			this.mode_.proc();
		}

		public void ForceScrollBanner()
		{
			if(pageScroll != null){
				pageScroll.Play(true);
			}
		}

		public Transform GetTrsChallengeTaskRoot()
		{
			return trsChallengeTaskRoot;
		}

		/// <summary>
		/// Matches offers by name and updates each existing offer from the first entry with the
		/// same name. Null slots are skipped, and update_offer must be non-null whenever offer_list
		/// is.
		/// </summary>
		public void UpdateOffer(SCOffer[] update_offer)
		{
			if(offer_list != null){
				for(int cnt = 0; cnt < offer_list.Length; cnt++){
					if(offer_list[cnt] != null){
						for(int i = 0; i < update_offer.Length; i++){
							if(offer_list[cnt].Offer_name == update_offer[i].name){
								offer_list[cnt].UpdateData(update_offer[i]);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Destroys only the first offer with the given id and nulls its slot, so later loops skip
		/// that slot.
		/// </summary>
		public void DeleteGrowupNotice(long delete_id)
		{
			if(growup_offer_list != null){
				for(int cnt = 0; cnt < growup_offer_list.Length; cnt++){
					if(growup_offer_list[cnt] != null && growup_offer_list[cnt].Growup_id == delete_id){
						Destroy(growup_offer_list[cnt].gameObject);
						growup_offer_list[cnt] = null;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Reuses the badge from SetBadge when one exists. For example, with presentCount 0 at
		/// Setup no badge exists, so AddPresentBadge(3) creates one showing 3.
		/// </summary>
		public void AddPresentBadge(int add_num)
		{
			if(present_badge != null){

				present_badge.Add(add_num);
			}
			else{
				present_badge = Badge.Create(add_num, btnPresent.trs_badge);
			}
		}

		/** 通知リストを更新 */
		public void UpdateNotificationList( bool is_ofr, bool is_new_ofr, SCOfferGacha notice_gacha, SCNotification[] notification_list )
		{
			// Destroys the gacha offer and every notification object before SetNotificationList
			// builds them again from the new data.
			if( this.offer_gacha != null )
			{
				Destroy(offer_gacha.gameObject);
				this.offer_gacha = null;
			}

			if( this.notificationList != null )
			{
				foreach(var noti in this.notificationList)
				{
					if( noti != null )
					{
						Destroy(noti.gameObject);
					}
				}
			}
			this.notificationList = null;

			SetNotificationList( is_ofr, is_new_ofr, notice_gacha, notification_list );
		}

		private void Setup(int[] devilIds, int friendCount, int presentCount, int missionCount, bool is_gd_open, SCBanner[] banner, SCShortCut shortCut, SCOfferGacha notice_gacha, SCNotification[] notification, bool is_ofr, bool is_new_ofr)
		{
			// 右上ボタン
			this.btnPresent.anim.SetTrigger("entry");
			this.btnPresent.base_anim.SetTrigger("entry");
			this.btnPresent.btn.onClick.AddListener(this.OnClickPresent);
			this.btnItemList.anim.SetTrigger("entry");
			this.btnItemList.base_anim.SetTrigger("entry");
			this.btnItemList.btn.onClick.AddListener(this.OnClickItemList);
			// 右上ボタン解放条件不成立時
			if ( Common.Context.IsLock(4) ) {
				this.btnFriend.anim.SetTrigger("disable");
				this.btnFriend.base_anim.SetTrigger("disable");
			}
			else {
				this.btnFriend.anim.SetTrigger("entry");
				this.btnFriend.base_anim.SetTrigger("entry");
			}
			// The friend listener is added even when the button is locked; what the tap then does
			// is up to onClickFriend.
			this.btnFriend.btn.onClick.AddListener(this.OnClickFriend);

			// With a null banner array the pager is never set up, and banners stays null.
			if (banner != null) {
				this.banners = banner;
				this.InitBanner();
			}

			// SetBadge runs before SetNotificationList, and the root "entry" trigger fires last,
			// after all children exist.
			this.SetBadge(friendCount, presentCount);
			this.SetNotificationList(is_ofr, is_new_ofr, notice_gacha, notification);

			this.animator.SetTrigger("entry");
		}

		private void OnClickPresent()
		{
			if(this.onClickPresent != null)
			{
				this.onClickPresent();
			}
		}

		private void OnClickItemList()
		{
			if(this.onClickItemList != null)
			{
				this.onClickItemList();
			}
		}

		private void OnClickFriend()
		{
			if(this.onClickFriend != null) {
				this.onClickFriend();
			}
		}

		private void OnClickBanner(SCTransition trns)
		{
			if(this.onClickBanner != null)
			{
				this.onClickBanner(trns);
			}
		}

		/// <summary>
		/// Only the present badge is kept, because AddPresentBadge may add to it later. A count of
		/// 0 or less creates no badge.
		/// </summary>
		private void SetBadge(int friendCount, int presentCount)
		{
			if (friendCount > 0) {
				Common.UI.Badge.Create(friendCount, this.btnFriend.trs_badge);
			}
			if (presentCount > 0) {
				this.present_badge = Common.UI.Badge.Create(presentCount, this.btnPresent.trs_badge);
			}
		}

		/// <summary>
		/// Notices go to the SP area when is_ofr is set, otherwise to the normal area. The gacha
		/// offer is shown only while clientTime has not passed end_ts. Notification slots follow
		/// input positions, so a null input leaves a null slot.
		/// </summary>
		private void SetNotificationList( bool is_ofr, bool is_new_ofr, SCOfferGacha notice_gacha, SCNotification[] notification_list )
		{
			bool is_sync = false;
			Transform trsRoot = this.trsNotificationRoot;	// デフォルトは通常通知エリア

			if( is_ofr )
			{
				trsRoot = this.trsNotificationSpRoot;		// SPお知らせエリアを表示
				// SPショップ
				ButtonSpecialShop btn_sp_shop = ButtonSpecialShop.Create(this.trsSpShop, "home");
				btn_sp_shop.onClick = () =>{
					if(this.onClickSPShop != null)
					{
						btn_sp_shop.SetBadge(false);
						this.onClickSPShop();
					}
				};
				btn_sp_shop.SetBadge(is_new_ofr);
			}

			if( notice_gacha != null && TALVORA.Common.Time.Manager.clientTime <= notice_gacha.end_ts)
			{
				this.offer_gacha = NoticeOffer.Create(trsRoot, null, 0, notice_gacha, -1);
				this.offer_gacha.onClickGacha = () => {
					if(this.onClickGacha != null) this.onClickGacha();
				};
				is_sync = true;
			}

			///////////// お知らせリスト生成
			if ( notification_list != null) {
				this.notificationList = new Game.Notifications.Notification[ notification_list.Length ];
				int idx = 0;
				foreach(var notify in notification_list)
				{
					if( notify != null )
					{
						this.notificationList[idx] = Game.Notifications.Notification.Create(  trsRoot, notify, "Home", true);
						if (this.notificationList[idx] != null) {
							// Tapping any notification closes the balloons on all of them.
							this.notificationList[idx].onClicked = () => {
								for(int i=0; i < this.notificationList.Length; ++i)
									if (this.notificationList[i] != null)
										this.notificationList[i].DestroyBalloon();
							};
						}
					}
					idx++;
				}
				is_sync = true;
			}
			if (is_sync) {	// お知らせに内容が入っているか
				this.mode_.set(State.NoticeTimeUpdate);
			}

		}

		/// <summary>
		/// Shows one icon per banner, up to the number of icons. For example, with 5 banners and 3
		/// icons, only 3 icons appear, but the pager still gets 5 pages.
		/// </summary>
		private void InitBanner()
		{
			for(int i = 0; i < this.banners.Length; ++i){
				if(i >= this.bannerIcon.Length) break;
				this.bannerIcon[i].SetActive(true);
			}
			this.pageScroll.onChange = this.UpdateBanner;
			this.pageScroll.Setup(this.banners.Length);
		}

		/// <summary>
		/// An index past the banner list is ignored. Otherwise every off icon is shown and the
		/// current one hidden: with 3 icons and index 1, icons 0 and 2 are shown and icon 1 is
		/// hidden.
		/// </summary>
		private void UpdateBanner(int index, GameObject obj)
		{
			if(index >= this.banners.Length){

				return;
			}

			Banner banner = obj.GetComponent<Banner>();
			banner.Setup(this.banners[index], this.OnClickBanner);

			for(int idx = 0; idx < this.bannerOffIcon.Length; idx++){
				this.bannerOffIcon[idx].SetActive(true);
			}
			// Banners beyond the number of off icons leave every off icon shown.
			if(index < this.bannerOffIcon.Length) this.bannerOffIcon[index].SetActive(false);

			//　バナーが入れ替わったらイベントを通知する
			if(this.onChangeBanner != null)
			{
				this.onChangeBanner();
			}
		}

		/// <summary>
		/// Refreshes at most once per 1000 of clientTime. For example, with uploadTime 5000, now
		/// 5999 skips the refresh, and now 6000 refreshes and stores 6000.
		/// </summary>
		private void NoticeTimeUpdate_Proc()
		{
			long now = TALVORA.Common.Time.Manager.clientTime;
			if( now - this.uploadTime >= 1000 ) {
				this.uploadTime = now;
				if(offer_gacha != null){
					offer_gacha.SetTime(false);
				}
				if(offer_list != null && offer_list.Length > 0){
					for(int i = 0; i < offer_list.Length; i++){
						if (offer_list[i] != null) {
							offer_list[i].SetTime(false);
						}
					}
				}
				if(this.notificationList != null && this.notificationList.Length > 0){
					for(int i = 0; i < this.notificationList.Length; ++i){
						if (this.notificationList[i] != null) {
							this.notificationList[i].SetTime(false);
						}
					}
				}
			}
		}

	}
}
