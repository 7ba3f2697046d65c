/*
 * Runs the growth offer screen: it builds the view and back button, then handles buying. With an
 * age entry, a successful purchase collects in order the prizes whose level the player has reached
 * and marks the offer fully earned in Result when none is above that level. It then refreshes the
 * offer through the scene, shows one reward dialog per collected prize, and ends with an
 * offer-gacha dialog or a return to the previous scene. Failed purchases restore control or return
 * to title.
 */
namespace Peltevex.Scenes.GrowupOffer {

//----
public class Control : UnityEngine.MonoBehaviour {
	private			Scene								scene_;

	private			Model								model_;
	private			Result								result_;

	private			View								view_;
	private 		Peltevex.Common.UI.ButtonBack			btnBack_;
	private			System.Collections.Generic.List<Http.Offer.SCLevelReward> got_list;
	private			Game.Recover.Purchase.Age.Control	age_ctrl;

	//========
	public Control() {
	}

	//--------
	public void OnInit() {
	}
	
	//--------
	public void OnStart() {
		if (view_ == null) {
			view_ = View.Create(model_.Offer_data);
			btnBack_ = Common.UI.ButtonBack.Create(view_.trs_back);
		}
	}

	//--------
	public void StartControl() {
		view_.onBuy = () => {
			// Handlers are cleared first so a second tap cannot start another purchase; each
			// failure path calls StartControl again.
			StopControl();

			if(Common.Context.isAgeEntry){
				// 購入確認ダイアログを表示
				Common.InAppPurchase.Control.onFinished = (bool success, int res_code) => {
					if (success) {
						bool coinPackageBonus = true;
						// 獲得報酬があるかどうかチェック
						got_list = new System.Collections.Generic.List<Http.Offer.SCLevelReward>();
						var level = Game.PlayerInfo.Model.User.lv;
						// Stops at the first prize above the player's level. With prize levels 5,
						// 10, 20 and player level 12, 5 and 10 are collected and the offer is not
						// marked; at level 25 all three are collected and Result gets the offer
						// id. An empty list also marks it.
						for (int i=0; i<model_.Offer_data.prizes.Length; i++) {
							if (model_.Offer_data.prizes[i].lv > level) {
								coinPackageBonus = false;
								break;
							}
							got_list.Add(model_.Offer_data.prizes[i]);
						}
					
						if(coinPackageBonus) {
							result_.id = model_.Offer_id;
							result_.is_got = true;
						}
					
						scene_.ConnectBuyEnd(() => {
							// ここで再度報酬があるかチェックし、
							// あれば報酬表示を行い、ダメなら最後
							if (got_list.Count > 0) {
								CheckReward();
							} else {
								BuyDialog();
							}
						});
					} else {
						if (res_code < 0)
						{
							// 購入がオーソライズされていない場合はタイトルに戻る
							Common.Static.ReturnTitle();
						}
						else
						{
							StartControl();
						}
					}
					Common.UI.Indicator.Stop();
					// Cleared so this handler serves only this purchase.
					Common.InAppPurchase.Control.onFinished = null;
				};
				Common.UI.Indicator.Start(true);
				Common.InAppPurchase.Control.OnBuy(model_.Offer_data.product_id);
			} else {
				// Without an age entry the age control opens and the screen's handlers are
				// restored at once.
				age_ctrl = Game.Recover.Purchase.Age.Control.Create();
				age_ctrl.onFinished = (bool error)=>{
					age_ctrl = null;
				};
				StartControl();
			}


		};

		view_.onClickTrade = () => {
			Sys.Scene.Manager.Add("Commerce");
		};

		view_.onReward = (Http.Prize.SCPrize value)=>{
			if (value == null){
				return;
			}
			Sys.Scene.Manager.Add("ItemSimple", new Scenes.ItemSimple.Argument(value, false));
		};

		btnBack_.onClick = () => {
			scene_.OnBackScene();
		};
	}
	
	//--------
	public void StopControl() {
		view_.onBuy = null;
		view_.onClickTrade = null;
		view_.onReward		= null;
		view_.OnBack();

		btnBack_.onClick = null;
		if (age_ctrl != null) {
			Game.Recover.Purchase.Age.Control.Remove();
			age_ctrl = null;
		}
	}
	
	//--------
	public void OnEnd() {
	}

	//--------
	private void CheckReward()
	{
		// Each dialog close removes the first prize and calls this again, so dialogs appear one at
		// a time, and BuyDialog runs once the list is empty.
		if (got_list.Count > 0) {
			var rewardDialog = Game.RewardDialog.View.Create(
				got_list[0].reward,
				(int value) => {
				// ダイアログを閉じた時に処理
					// ここまで見たリストを削除して再度CheckRewardを呼ぶ
					got_list.RemoveAt(0);
					CheckReward();
				},
				Game.RewardDialog.View.Type.Growup,
				"result",
				0,
				got_list[0].lv
			);
			rewardDialog.onLongPressItem = (Http.Prize.SCPrize prize) => {
				if (prize != null)
				{
					Sys.Scene.Manager.Add("ItemSimple", new Scenes.ItemSimple.Argument(prize, false));
				}  
			};
		} else {
			BuyDialog();
		}
	}
	
	//--------
	private void BuyDialog()
	{
		// 購入後購入ガチャdialog表示処理があれば表示
		Http.Offer.SCOfferGacha ofr_gch = Common.InAppPurchase.Control.ofr_gch;
		Http.Offer.SCOfferGachaNext ofr_gch_next = Common.InAppPurchase.Control.ofr_gch_next;
		if (!Common.Context.IsLock(43) && ofr_gch != null) {
			// If the next offer has started by client time, its fields replace the current one's
			// and its end time starts over from now.
			if (ofr_gch_next != null && TALVORA.Common.Time.Manager.clientTime >= ofr_gch_next.ofr_start_tm) {
				ofr_gch.ofr_name = ofr_gch_next.ofr_name;
				ofr_gch.img = ofr_gch_next.img;
				ofr_gch.end_ts = 0;
				ofr_gch.add_tm = ofr_gch_next.add_tm;
				ofr_gch.disp_chara = ofr_gch_next.disp_chara;
				ofr_gch.words = ofr_gch_next.words;
				Common.InAppPurchase.Control.ofr_gch_next = null;
			}
			// Extends the end time by add_tm: end_ts 1000 with add_tm 3600 gives 4600, while
			// end_ts 0 at client time 5000 gives 8600.
			if (ofr_gch.end_ts > 0) {
				ofr_gch.end_ts = ofr_gch.end_ts + ofr_gch.add_tm;
			} else {
				ofr_gch.end_ts = TALVORA.Common.Time.Manager.clientTime + ofr_gch.add_tm;
			}
			// words must exist because its msg and voice go to the dialog.
			if (ofr_gch.words == null) {
				ofr_gch.words = new Http.Facility.SCWords();
			}
			Common.InAppPurchase.Control.ofr_gch = ofr_gch;
			var dialog = Game.gacha.OfferGachaDialog.Create(
				ofr_gch.ofr_name,
				ofr_gch.end_ts,
				ofr_gch.img,
				ofr_gch.disp_chara,
				ofr_gch.words.msg,
				ofr_gch.words.voice,
				"GrowupOffer"
				);
			dialog.onClose = () => {
				scene_.OnBackScene();
			};
			dialog.onBack = () => {
				scene_.OnBackScene();
			};
		} else {
			scene_.OnBackScene();
		}
	}
}

//----
}
