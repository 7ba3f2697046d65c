/*
 * Table cell for the normal chat log that decides what one ChatData shows. The checks run in
 * order. Filtered words and secret-quest results use balloon 0 in system mode, user messages use
 * the own or the other balloon, records with a channel show the channel-change notice, and error
 * records fall back to system mode. Events from the balloon in use are forwarded to onUser and
 * onDevil.
 */
using System;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Http.Chat;
using Peltevex.Http.Devil;
using Peltevex.Http.Quest;
using Peltevex.Sys.Chat;
using Peltevex.Game.PlayerInfo;

namespace Peltevex.Game.ChatLog
{
	public class ItemView : TableViewCell<ChatManager.ChatData>
	{
		private const int BALLOON_OTHER = 0;
		private const int BALLOON_USER = 1;

		[SerializeField] BalloonView[] balloonViewArray;
		[SerializeField] ChangeChannelView changeChannelView;

		public Action<int> onUser;
		public Action<SCDevil> onDevil;

		private int index;

		public void Refresh(ChatManager.ChatData data)
		{
			UpdateContent(data, index);
		}

		public override void UpdateContent(ChatManager.ChatData data, int index)
		{
			this.index = index;
			if(data.IsNgWord ())
			{
				SetupSys(data, false);
			}
			else if(data.IsSecretQuest ())
			{
				SetupSys(data, true);
			}
			else if(data.uid != -1)
			{
				int idx = 0;
				// Records from the logged-in user use balloon 1; all others use balloon 0.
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
				balloonViewArray[idx].onDevil = (SCDevil dvl) =>
				{
					if (onDevil != null)
					{
						onDevil (dvl);
					}
				};
			}
			else if(data.channel != -1)
			{
				Setup(data.channel);
			}
			else if(data.IsError ())
			{
				SetupSys (data, false);
			}

		}

		/// <summary>
		/// Hides every balloon except an already active idx, and hides the notice; -1 hides all
		/// balloons.
		/// </summary>
		void Clear(int idx)
		{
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

		void Setup(int ch)
		{
			Clear(-1);

			changeChannelView.Setup(ch);

		}

		void SetupSys(ChatManager.ChatData data, bool is_secret)
		{
			// System records always use balloon 0. onUser is rebound only for secret records,
			// while onDevil is rebound every time.
			Clear(0);

			balloonViewArray[0].SetupSys(data, is_secret);
			if (is_secret == true)
			{
				balloonViewArray[0].onUser = (int user_id) =>
				{
					if (onUser != null)
					{
						onUser(user_id);
					}
				};
			}
			// 検索結果秘密クエストタイプの時はデビルボタンを押させたいため イベント付け直し
			balloonViewArray[0].onDevil = (SCDevil dvl) =>
			{
				if (onDevil != null)
				{
					onDevil (dvl);
				}
			};
		}
	}
}
