/*
 * Shows the PvP opponent-list reload dialog in one of two forms, chosen by comparing the client
 * clock with free_update_time. Before that time the dialog offers a paid CP reload and counts down
 * to the free one in Pay_Proc. When the count reaches zero it fires onClosedToFreeDailog and
 * destroys itself. From that time on it shows a standard OK/Cancel dialog for a free reload. Awake
 * must create mode_ before Setup sets a state.
 */
using TALVORA.Common;
using TALVORA.Scene;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Prize;
using Peltevex.Http.Pvp;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Pvp.ReloadDlg
{
	public class ReloadDlgView : Peltevex.Common.UI.Dialog.View, IBackKey
	{
		// メッセージ
		[SerializeField] private Text txtMessage;
		// 更新可能までの時間
		[SerializeField] private Text txtCount;

		public Action onClosed;
        public Action onClosedToFreeDailog;
		public Action onOk;
		public Action onOkWithPay;

		private Mode mode_;
		private long endTime;
		private long uploadTime;

		/// <summary>
		/// mode class
		/// </summary>
		private enum State
		{
			None,
			Free,		// 無料で更新
			Pay,		// CPで更新
			PayEnd,
		}

		public static ReloadDlgView Create(PvpOpponentGetResponse pvp)
		{
            // Activating the view before Setup lets Awake run and create mode_, which Setup sets
            // right away.
            ReloadDlgView view = Peltevex.Sys.UI.Manager.Create<ReloadDlgView>("Prefabs/Pvp/pvp_reload_dlg", null, "pvp_reload_dlg", null, Layer.Overlay);
			view.gameObject.SetActive(true);
			view.Setup(pvp);
			return view;
		}
		#region IBackKey Function
		public void OnBackKey()
		{
			Destroy(gameObject);
		}
		#endregion

        private void Setup(PvpOpponentGetResponse pvp)
		{
			// Registers for the back key. OnDestroy unregisters it, so every exit path that
			// destroys the object also unmounts it.
			BackKey.Mount(this);
			endTime = pvp.free_update_time;
			long now = TALVORA.Common.Time.Manager.clientTime;
			// Both times are client-clock milliseconds. Once now reaches free_update_time, the
			// free branch is used.
			if (now < endTime)
			{
				// 無料更新可能時刻より前ならCPで更新する
				mode_.set(State.Pay);

				// Shows the player's CP on top of the dialog, since this branch spends CP.
				ResourceView.CreateDialog(ResourceType.CP, this.transform, Layer.Overlay);
				txtMessage.text = TALVORA.Text.Manager.GetText("pvp_reload_dlg_title");

				ButtonCommon.Create(
					ButtonCommon.Size.Medium,
					ButtonCommon.Color.Blue,
					TALVORA.Text.Manager.GetText("common_cancel"),
					delegate {
						Close(-1);
						Destroy(gameObject);
					},
					TrsButton2RootArray[0],
					null,
					Cue.DecideNormal);

				string img = "item_ic_cp";
				string title = TALVORA.Text.Manager.GetText("pvp_reload_dlg_update");
				// The cost label embeds the CP icon and update_point through the game_icon_num
				// text template.
				string text = TALVORA.Text.Manager.GetText("game_icon_num", img, pvp.update_point.ToString());
				ButtonResource.Create(
					title,
					text,
					ButtonResource.TextColor.CP,
					delegate {
						// Closes, then runs the paid-reload callback, then destroys the dialog.
						Close(-1);
						if (onOkWithPay != null)
						{
							onOkWithPay();
						}
						Destroy(gameObject);
					},
					null,
					TrsButton2RootArray[1],
					null,
					ButtonResource.Size.Small,
					Cue.DecideNormal);
			}
			else
			{
				mode_.set(State.Free);
				// 無料で更新できる
				txtMessage.text = TALVORA.Text.Manager.GetText("pvp_reload_dlg_free_title");
				txtCount.text = TALVORA.Text.Manager.GetText("pvp_reload_dlg_free_count");

				Peltevex.Common.UI.Dialog.Button[] buttonList = Peltevex.Common.UI.Dialog.Button.OkCancel;
				// The second button of the standard OK/Cancel set triggers the free reload.
				buttonList[1].onClick = delegate
				{
					if (onOk != null)
					{
						onOk();
					}
				};
				Setup(
					null,
					null,
					delegate(int i)
					{
						// Every close of the free dialog reports through onClosed, whichever
						// button was used.
						if (onClosed != null)
						{
							onClosed();
						}
					},
					Peltevex.Common.UI.Dialog.Size.S,
					buttonList);
			}
		}

		#region state = Pay
		private void Pay_Init()
		{
			txtCount.text = string.Empty;
			long now = TALVORA.Common.Time.Manager.clientTime;
			// Resetting uploadTime to 0 makes the first Pay_Proc tick update the label at once.
			uploadTime = 0;
		}

		private void Pay_Proc()
		{
			// Updateの負荷削減のため0.1秒以下は処理しない
			long now = TALVORA.Common.Time.Manager.clientTime;
			// Updates at most every 100 ms of client time.
			if (now - uploadTime >= 100)
			{
				uploadTime = now;

				long leftTime = endTime - now;
				leftTime = leftTime < 0 ? 0 : leftTime;
				// Splits the remaining milliseconds into minutes and seconds. For example, 125000
				// ms gives 125 s, which is 2 minutes and 5 seconds.
				long second = leftTime / 1000;
				long minute = second / 60;
				second -= minute * 60;

				txtCount.text = TALVORA.Text.Manager.GetText("pvp_reload_dlg_count", minute, second);
				// At zero the paid offer is withdrawn. The owner is told through
				// onClosedToFreeDailog and the dialog removes itself.
				if (leftTime <= 0)
				{
					if (onClosedToFreeDailog != null)
					{
						onClosedToFreeDailog();
					}
					Close(-1);
					Destroy(gameObject);
					mode_.set(State.PayEnd);
				}
			}
		}

		private void Pay_Term()
		{
			txtCount.text = string.Empty;
		}
		#endregion
		#region MonoBehaviour Function
		private void Awake()
		{
			mode_ = Mode.create<State>(this);
			mode_.set(State.None);
		}

		private void Start()
		{}

		private void Update()
		{
			mode_.proc();
		}

		private void OnDestroy()
		{
			// Pairs with BackKey.Mount in Setup.
			BackKey.Unmount(this);
		}
		#endregion
	}
}
