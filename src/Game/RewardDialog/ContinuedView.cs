/*
 * Shows a dialog listing the continuation prizes of a pack together with its end date. Setup fills
 * in the text, prize icons and a single close button. Close starts the exit animation, whose event
 * calls closed and then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Common.Animation;
using Peltevex.Http.Item;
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
			public class ContinuedView : MonoBehaviour, IBackKey
			{
				/// <summary>
				/// Fired for both tap and long press on any prize icon.
				/// </summary>
				public Action<SCPrize> onLongPressItem;
				public Action<SCProductItem> onBuy;
				[SerializeField] private Animator anim;
				[SerializeField] private EventReceiver animEvent;
				[SerializeField] private TextWithRawImage txt_msg;
				[SerializeField] private TrsRoot[] trs_continue_item;
				[SerializeField] private Transform trs_btn;

				[Serializable]
				public class TrsRoot {
					public Transform[] trs;
				}
				public static ContinuedView Create(SCPack item, Action closed, string group)
				{
					ContinuedView dialog =  Sys.UI.Manager.Create<ContinuedView>("Prefabs/RewardDialog/continue_offer_dialog", null, group, null, TALVORA.uGUI.Layer.Overlay, true);
					dialog.Setup(item, closed, group);
					return dialog;
				}

				public void Close() {
					anim.SetTrigger("out");
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
				}

				public void OnBackKey()
				{
					Close();
				}

				protected  void Setup(SCPack item, Action closed, string group)
				{
					animEvent.onEvent = new Action<int>((int i) => {
						if (closed != null) {
							closed();
						}
						GameObject.Destroy(gameObject);
					});

					// term_ts is shown as a local date only, without the time.
					DateTime date = TALVORA.Common.Time.UnixTime.ConvertDateTime(item.term_ts, TALVORA.Common.Time.TimeLocale.Default);
					TextManager.SetText(txt_msg, "offer_continued_prize_msg",
										item.name,
										Common.Localize.Time.ChangeLocalTime(date).ToString("yyyy/MM/dd"));

					// The template row follows the prize count and is capped at the last row. For
					// example, 2 prizes use row 1, while 5 prizes with 3 rows use row 2 and show
					// at most that row's slot count.
					int row = item.continue_prizes.Length - 1;
					if (row >= trs_continue_item.Length) {
						row = trs_continue_item.Length - 1;
					}
					TrsRoot parent = trs_continue_item[row];
					SCPrize[] prizes = item.continue_prizes;
					// A null prize leaves its slot empty, and prizes beyond the available slots
					// are not shown.
					for (int i = 0; i < parent.trs.Length && i < prizes.Length; i++) {
						if (prizes[i] == null) {
							continue;
						}

						Game.Prize.View prize = Game.Prize.View.Create(prizes[i], parent.trs[i]);
						prize.onClick = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
						prize.onLongPress = (SCPrize prize_) => { if (onLongPressItem != null) { onLongPressItem(prize_); } };
					}

					Common.UI.ButtonCommon.Create(Common.UI.ButtonCommon.Size.Medium,
												  Common.UI.ButtonCommon.Color.Blue,
												  TALVORA.Text.Manager.GetText("game_close"),
												  Close,
												  trs_btn, null,
												  Common.SE.Cue.DecideNormal);
					// SE再生
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.RSLT_RWD_GET);

					// リザルト演出表示
					anim.SetTrigger("entry");
				}

				/// <summary>
				/// BackKey registration pairs with OnDestroy, so OnBackKey closes the dialog only
				/// while it exists.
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
