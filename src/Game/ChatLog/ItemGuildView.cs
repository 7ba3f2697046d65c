/*
 * Table cell for the guild chat log that sends each ChatData to one of its balloons or to the
 * notice line. System-guild messages go to the notice line. Filtered-word messages use the
 * other-player balloon. User messages pick the own or the other balloon by comparing user ids.
 * Error records fall back to the notice line.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys.Chat;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Game.ChatLog
{
	public class ItemGuildView : TableViewCell<ChatManager.ChatData>
	{
		private const int BALLOON_OTHER = 0;
		private const int BALLOON_USER = 1;

		[SerializeField] BalloonGuildView[] balloonViewArray;
		[SerializeField] ChangeChannelView changeChannelView;

		public Action<int> onUser;

		private int index;

		public void Refresh(ChatManager.ChatData data)
		{
			// Redraws using the index stored by the last UpdateContent.
			UpdateContent(data, index);
		}

		public override void UpdateContent(ChatManager.ChatData data, int index)
		{
			this.index = index;
			if (data.msg_type == (sbyte)ChatManager.MsgType.SystemGuild)
			{
				//運営からのメッセージ関係
				SetupSys(data);
			}
			else
			{
				//ギルドのメッセージ
				if (data.IsNgWord ())
				{
					int idx = BALLOON_OTHER;
					Clear(idx);

					balloonViewArray[idx].Setup(data);
				}
				else if(data.uid != -1)
				{
					int idx = 0;
					if (data.user_id != Peltevex.Game.PlayerInfo.Model.User.usr_id)
					{
						idx = BALLOON_OTHER;
					}
					else
					{
						idx = BALLOON_USER;
					}
					Clear(idx);

					balloonViewArray[idx].Setup(data);

					balloonViewArray[idx].onUser = (int user_id) =>
					{
						if (onUser != null)
						{
							onUser(user_id);
						}
					};
				}
				else if(data.IsError ())
				{
					SetupSys (data);
				}
			}
		}


		void Clear(int idx)
		{
			// Hides every balloon except idx when that one is already active, and hides the
			// notice; -1 hides all balloons. The chosen balloon activates itself again in Setup.
			for (int i = 0; i < balloonViewArray.Length; i++)
			{
				if (i == idx)
				{
					if (balloonViewArray[i].gameObject.activeSelf)
					{
						continue;
					}
				}
				balloonViewArray[i].gameObject.SetActive(false);
			}
			changeChannelView.gameObject.SetActive(false);
		}

		void SetupSys(ChatManager.ChatData data)
		{
			Clear(-1);

			changeChannelView.Setup(data.msg);

		}
	}
}
