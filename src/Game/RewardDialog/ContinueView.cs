/*
 * Shows a dialog offering to continue a time-limited daily prize or effect. Setup fills in the
 * message, the item or effect notice, the continuation prizes and two buttons, then plays the
 * entry animation. Close plays the exit animation, and the animation event that follows calls
 * closed and destroys the object. Buying hands the continuation pack to onBuy, and the back key
 * acts like Close while the view exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Common.Animation;
using Peltevex.Http.Prize;
using Peltevex.Http.Shop;
using Peltevex.Game.Prize;
using TALVORA.Text;
using TALVORA.Scene;
using TALVORA.uGUI;

namespace Peltevex
{
	namespace Game
	{
		namespace RewardDialog
		{
			public class ContinueView : MonoBehaviour, IBackKey
			{
				/// <summary>
				/// Fired for both tap and long press on any prize icon in this dialog.
				/// </summary>
				public Action<SCPrize> onLongPressItem;
				public Action<SCProductItem> onBuy;
				[SerializeField] private Animator anim;
				[SerializeField] private EventReceiver animEvent;
				[SerializeField] private TextWithRawImage txt_msg;
				[SerializeField] private Transform trs_item;
				[SerializeField] private Transform trs_eff;
				[SerializeField] private UnityEngine.UI.Text txt_continue_desc;
				[SerializeField] private TrsRoot[] trs_continue_item;
				[SerializeField] private Transform[] trs_btn;

				private int buttonClickedIndex;
				private SCProductItem buy_item;

				[Serializable]
				public class TrsRoot {
					public Transform[] trs;
				}

				/// <summary>
				/// When data is non-null the prize branch is used and effect_data is ignored;
				/// otherwise effect_data supplies every value.
				/// </summary>
				public static ContinueView Create(SCDailyPrize data, SCDailyEffect effect_data, Action<int> closed, string group)
				{
					ContinueView dialog =  Sys.UI.Manager.Create<ContinueView>("Prefabs/RewardDialog/continue_offer_confirm_dialog", null, group, null, TALVORA.uGUI.Layer.Overlay, true);
					dialog.Setup(data, effect_data, closed, group);
					return dialog;
				}

				/// <summary>
				/// This only starts the exit; destruction and the closed callback wait for the
				/// animation event registered in Setup.
				/// </summary>
				public void Close() {
					anim.SetTrigger("out");
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
				}

				public void OnBackKey()
				{
					Close();
				}

				protected  void Setup(SCDailyPrize data, SCDailyEffect effect_data, Action<int> closed, string group)
				{
					// The int carried by the animation event is ignored.
					animEvent.onEvent = new Action<int>((int i) => {
						if (closed != null) {
							closed(buttonClickedIndex);
						}
						GameObject.Destroy(gameObject);
					});

					bool is_prize = (data != null);
					string msg = is_prize ? "offer_continue_prize_msg" : "offer_continue_effect_msg";
					string name = is_prize ? data.name : effect_data.name;
					long end_ts = is_prize ? data.term_end_ts : effect_data.term_end_ts;
					DateTime end_date = TALVORA.Common.Time.UnixTime.ConvertDateTime(end_ts,
					                                                                TALVORA.Common.Time.TimeLocale.Default);
					if (data != null) {
						// Only the first entry of data.prize is shown as the main item.
						Game.Prize.View prize = Game.Prize.View.Create(data.prize[0], trs_item);
						prize.onClick = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
						prize.onLongPress = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
					} else {
						Notifications.Notification.Create(trs_eff, effect_data.notice_effect, group, false);
					}

					// The term end is converted to local time and formatted as year/month/day
					// hour:minute.
					TextManager.SetText(txt_msg, msg,
				                    name,
				                    Common.Localize.Time.ChangeLocalTime(end_date).ToString("yyyy/MM/dd HH:mm"));

					// The template row is the continuation prize count minus one, capped at the
					// last template. For example, 3 prizes with 2 templates give row 2, which is
					// capped to 1, and only as many prizes as that row has slots are shown.
					int row = (is_prize) ? data.continue_data.prize_continue.Length - 1
						                 : effect_data.continue_data.prize_continue.Length - 1;
					long cont_end_ts = (is_prize) ? data.continue_data.continue_end_ts
						                          : effect_data.continue_data.continue_end_ts;
					DateTime cont_end_date = TALVORA.Common.Time.UnixTime.ConvertDateTime(cont_end_ts,
					                                                                    TALVORA.Common.Time.TimeLocale.Default);


					if (row >= trs_continue_item.Length) {
						row = trs_continue_item.Length - 1;
					}
					TrsRoot parent = trs_continue_item[row];
					SCPrize[] prizes = (is_prize) ? data.continue_data.prize_continue : effect_data.continue_data.prize_continue;
					// The loop stops at whichever runs out first, slots or prizes, and a null
					// prize leaves its slot empty.
					for (int i = 0; i < parent.trs.Length && i < prizes.Length; i++) {
						if (prizes[i] == null) {
							continue;
						}

						Game.Prize.View prize = Game.Prize.View.Create(prizes[i], parent.trs[i]);
						prize.onClick = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
						prize.onLongPress = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
					}

					txt_continue_desc.text = TALVORA.Text.Manager.GetText("offer_continue_desc",
				                                              Common.Localize.Time.ChangeLocalTime(cont_end_date).ToString("yyyy/MM/dd HH:mm"));
					// This is the pack sold by the yellow button; OnBuy does nothing while it is
					// null.
					buy_item = (is_prize) ? data.continue_data.pack_continue : effect_data.continue_data.pack_continue;
					// trs_btn needs at least two roots: the close button goes in the first and the
					// buy button in the second.
					Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium,
					                              Common.UI.ButtonCommon.Color.Blue,
					                              TALVORA.Text.Manager.GetText("game_close"),
					                              Close,
					                              trs_btn[0], null,
					                              Common.SE.Cue.DecideNormal);
					Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium,
					                              Common.UI.ButtonCommon.Color.Yellow,
					                              TALVORA.Text.Manager.GetText("offer_continue_btn_msg"),
					                              OnBuy,
					                              trs_btn[1], null,
					                              Common.SE.Cue.DecideNormal);

					// SE再生
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_RWD_GET);

					// リザルト演出表示
					anim.SetTrigger("entry");
				}

				/// <summary>
				/// Buying does not close the dialog; the handler of onBuy decides what follows.
				/// </summary>
				private void OnBuy()
				{
					if (onBuy != null && buy_item != null) {
						onBuy(buy_item);
					}
				}

				/// <summary>
				/// Registers with BackKey so OnBackKey can run; OnDestroy removes the registration,
				/// so the two stay paired.
				/// </summary>
				void Awake()
				{
					BackKey.Mount(this);
				}

				void OnDestroy()
				{
					BackKey.Unmount(this);
				}
			}
		}
	}
}
