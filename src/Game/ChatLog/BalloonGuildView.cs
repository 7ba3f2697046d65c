/*
 * Fills one guild chat balloon from a ChatData record: name, message, a three-digit member number,
 * a level badge, the guild devil icon, a local HH:mm time and a user button. Setup refreshes the
 * balloon and plays the entry animation. The Sys variants set only the name and the message, and
 * leave every other field as it was last drawn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.Localize;
using Peltevex.Http.Devil;
using Peltevex.Sys.Chat;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Game.ChatLog
{
	public class BalloonGuildView : MonoBehaviour
	{
		[SerializeField] Text txtName;
		[SerializeField] Text txtGuildNo;
		[SerializeField] TextHyphenation txtMsg;
		[SerializeField] Text txtTime;
		[SerializeField] RawImage rimg;
		[SerializeField] GameObject goIconRoot;
		[SerializeField] Animator anim;
		[SerializeField] Transform trs_exp_root;
		[SerializeField] Button user_btn;

		private ExpView exp_view;

		public Action<int> onUser;

		public void Setup(ChatManager.ChatData data)
		{
			Refresh(data);

			if (anim.gameObject.activeInHierarchy == true)
			{
				anim.SetTrigger("entry");
			}
		}

		public void Refresh(ChatManager.ChatData data)
		{
			this.gameObject.SetActive(true);
			// The level badge is destroyed and rebuilt on each refresh, so a reused balloon does
			// not keep an old level. Level 0 leaves no badge.
			if (exp_view != null)
			{
				Destroy(exp_view.gameObject);
				exp_view = null;
			}
			if (data.level > 0 && trs_exp_root != null)
			{
				exp_view = ExpView.Create(data.level, trs_exp_root, 1, 1);
			}
			txtName.text = data.user;
			txtMsg.Text = data.msg;

			// D3 pads the number to three digits, so member 7 shows as 007; 0 or below shows
			// nothing.
			txtGuildNo.text = data.guild_member_no > 0 ? string.Format("{0:D3}", data.guild_member_no) : string.Empty;

			bool isVisibleIcon = true;

			// データベース
			SCBD dbd = Context.FindDevil(data.guild_dvl_id);
			if (dbd != null)
			{
				// デビル
				string path = Static.GetImageFilePath(Static.Icon.DevilSmall, dbd.img);
				ImageLoader.Request(rimg, path);
			}
			else
			{
				// An unknown devil hides the icon root when it is set, so the previous image is
				// not shown.
				isVisibleIcon = false;
			}

			if (goIconRoot != null)
			{
				goIconRoot.SetActive(isVisibleIcon);
			}

			// 時間が振ってあるなら表示 それ以外の場合は何も表示しない
			if (data.msg_ts != 0)
			{
				txtTime.text = GetCurrentTimeString(data);
			}
			else
			{
				txtTime.text = string.Empty;
			}

			// ユーザーボタン
			if (user_btn != null)
			{
				// ユーザーIDが取れた場合のみユーザーボタンにユーザーボタンイベントを登録する
				if (data.user_id > 0)
				{
					user_btn.gameObject.SetActive(true);
					// Listeners are cleared first, so a refreshed balloon calls onUser once, with
					// the current user id.
					user_btn.onClick.RemoveAllListeners();
					user_btn.onClick.AddListener(() =>
						{
							if (onUser != null)
							{
								onUser(data.user_id);
							}
						});
				}
				else
				{
					user_btn.gameObject.SetActive(false);
				}
			}
		}

		public void SetupSys(ChatManager.ChatData data)
		{
			RefreshSys(data);
		}

		public void RefreshSys(ChatManager.ChatData data)
		{
			this.gameObject.SetActive(true);
			txtName.text = data.user;
			txtMsg.Text = data.msg;
		}

		/** 時刻を取得 */
		private static string GetCurrentTimeString(ChatManager.ChatData data)
		{
			// msg_ts is Unix time. It is converted to a DateTime and then shifted to local time
			// before formatting.
			DateTime current_ts = TALVORA.Common.Time.UnixTime.ConvertDateTime(data.msg_ts);

			// ローカル時刻に変換
			current_ts = Peltevex.Common.Localize.Time.ChangeLocalTime(current_ts);

			// 時刻だけを表示
			return current_ts.ToString("HH:mm");
		}
	}
}
