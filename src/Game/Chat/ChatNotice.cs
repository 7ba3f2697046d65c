/*
 * Shows a chat button and, one at a time, a speech balloon with a pending normal or guild chat
 * message. While entered, it subscribes to the ChatManager singleton's message events and queues
 * incoming messages in list. Update runs a state machine. In None, it pops the last pending
 * message into a balloon. In Open or GuildOpen, it waits balloon_close_time seconds of unscaled
 * time, then starts the out animation. The Balloon's out-animation callback returns the state to
 * None. Create builds the ChatNoticePlace and parents the notice under the transform for the given
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using UnityEngine.UI;
using TALVORA.Text;
using Peltevex.Sys.Chat;

namespace Peltevex.Game.Chat
{
	public class ChatNotice : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		private Button btn_notice;
		[SerializeField]
		private Animator btn_anime;

		[SerializeField]
		private Animator balloon_anime;
		[SerializeField]
		private Text balloon_name;
		[SerializeField]
		private Text balloon_text;
		[SerializeField]
		private GameObject balloon_obj;
		[SerializeField]
		private Balloon balloon;

		[SerializeField]
		private Animator guild_balloon_anime;
		[SerializeField]
		private Text guild_balloon_name;
		[SerializeField]
		private Text guild_balloon_text;
		[SerializeField]
		private GameObject guild_balloon_obj;
		[SerializeField]
		private Balloon guild_balloon;
		#endregion

		public System.Action onClickChatNotice;

		private float balloon_timer = 0;
		/// <summary>
		/// Seconds, compared with the unscaled float timer in Update.
		/// </summary>
		private const int balloon_close_time = 3;		// ふきだしが消えるタイマー

		/// <summary>
		/// Pending messages. Each update handler first removes pending entries of its category, and
		/// CreateBalloon takes from the end.
		/// </summary>
		private List<ChatManager.ChatData> list = new List<ChatManager.ChatData>();

		private ChatNoticePlace chatNoticePlace;

		private enum BalloonStatus
		{
			None,
			Open,
			CloseWait,
			GuildOpen,
			GuildCloseWait,
		}

		private BalloonStatus balloonStatus = BalloonStatus.None;

		private bool IsChatMute
		{
			get { return Common.Static.getPrefBool(Common.Static.PrefKey.ChatMute, false); }
		}

		private bool IsChatGuildMute
		{
			get { return Common.Static.getPrefBool(Common.Static.PrefKey.ChatGuildMute, false); }
		}

		private bool isMute_ = false;
		/// <summary>
		/// Runtime mute flags, checked alongside the saved preferences; either one suppresses that
		/// category's balloons.
		/// </summary>
		private bool isMuteGuild_ = false;
		/// <summary>
		/// Prevents a second subscription when OnEntry runs again.
		/// </summary>
		private bool isOnMessage = false;
		
		public static ChatNotice Create(Scene scene)
		{
			var chatNoticePlace = ChatNoticePlace.Create();
			var view = Sys.UI.Manager.Create<ChatNotice>("Prefabs/Chat/chat_notice_item", chatNoticePlace.GetTransform(scene), "chat");
			view.Setup(chatNoticePlace);
			return view;
		}

		public void OnEntry()
		{
			if(btn_anime != null)
			{
				btn_anime.SetTrigger("entry");
			}
			EnableUpdate();
		}

		public void OnOut()
		{
			if(btn_anime != null)
			{
				btn_anime.SetTrigger("out");
			}
			DisableUpdate();
		}

		public void SetMute(bool isMute)
		{
			isMute_ = isMute;
		}

		public void SetMuteGuild(bool isMuteGuild)
		{
			isMuteGuild_ = isMuteGuild;
		}

		public UnityEngine.Transform GetLogRoot()
		{
			return chatNoticePlace.GetLogRoot();
		}

		public void ChangeRoot(Scene scene)
		{
			this.transform.SetParent(chatNoticePlace.GetTransform(scene), false);
		}

		public void SetBtnInteractable(bool isInteractable)
		{
			if (btn_notice == null)
			{
				return;
			}

			this.btn_notice.interactable = isInteractable;
		}

		private void Setup(ChatNoticePlace chatNoticePlace)
		{
			this.chatNoticePlace = chatNoticePlace;
			// OnEntry subscribes to chat events as soon as the notice is set up.
			this.OnEntry();
			btn_notice.onClick.AddListener(() =>
			{
				if (onClickChatNotice != null)
				{
					onClickChatNotice();
				}
			});

			balloon_obj.SetActive(false);
			guild_balloon_obj.SetActive(false);
		}

		private void CreateBalloon()
		{
			if (list.Count > 0)
			{
				// An entry with uid -1 is not shown and stays in place until a newer message is
				// added after it.
				if (list[list.Count-1].uid != -1)
				{
					var data = list[list.Count - 1];
					// The message is removed before the mute and own-user checks, so a muted or
					// own message is dropped rather than kept for later.
					this.RemoveTop();
					//ふきだし（通常），ミュート状態でなければ
					if (!IsChatMute && !isMute_ && (data.catFlag & ChatManager.CatFlag.Normal) != 0)
					{
						//ユーザーIDが同じ場合は表示しない
						if (Game.PlayerInfo.Model.User != null && Game.PlayerInfo.Model.User.usr_id == data.user_id)
						{
							//自分のメッセージは表示しない
							return;
						}

						this.CreateNormalBalloon(data);
						balloon_timer = 0;
						balloonStatus = BalloonStatus.Open;
					}
					//ふきだし（ギルド），ミュート状態でなければ
					else if (!IsChatGuildMute && !isMuteGuild_ && (data.catFlag & ChatManager.CatFlag.Guild) != 0)
					{
						//ユーザーIDが同じ場合は表示しない
						if (Game.PlayerInfo.Model.User != null && Game.PlayerInfo.Model.User.usr_id == data.user_id)
						{
							return;
						}
						this.CreateGuildBalloon(data);
						balloon_timer = 0;
						balloonStatus = BalloonStatus.GuildOpen;
					}
				}
			}
		}

		private void CreateNormalBalloon(ChatManager.ChatData chatData)
		{
			if (balloon_name != null)
			{
				balloon_name.text = chatData.user;
			}
			if (balloon_name != null)
			{
				string main_text = chatData.msg;
				// Over 24 characters, 23 are kept and the common_leader text is appended; a
				// 30-character message becomes 23 characters plus that text.
				if (main_text.Length > 24)
				{
					main_text = main_text.Remove(23);
					main_text = main_text + TALVORA.Text.Manager.GetText("common_leader");
				}
				balloon_text.text = main_text;
			}
			if (balloon_obj != null)
			{
				balloon_obj.SetActive(true);
			}
			if (balloon_anime != null)
			{
				balloon_anime.SetTrigger("entry");
			}
		}

		private void CloseNormalBalloon()
		{
			// CloseWait leaves Update idle until Balloon.OnOnt calls EndCloseNormalBalloon.
			balloonStatus = BalloonStatus.CloseWait;
			balloon.on_out_anim = EndCloseNormalBalloon;
			balloon_anime.SetTrigger("out");
		}

		private void EndCloseNormalBalloon()
		{
			balloon_obj.SetActive(false);
			balloonStatus = BalloonStatus.None;
		}


		//ギルドチャット

		private void CreateGuildBalloon(ChatManager.ChatData chatData)
		{
			if (balloon_name != null)
			{
				guild_balloon_name.text = chatData.user;
			}
			if (balloon_name != null)
			{
				string main_text = chatData.msg;
				if (main_text.Length > 24)
				{
					main_text = main_text.Remove(23);
					// Guild balloons use a literal "..." suffix instead of the localized text.
					main_text = main_text + "...";
				}
				guild_balloon_text.text = main_text;
			}
			if (balloon_obj != null)
			{
				guild_balloon_obj.SetActive(true);
			}
			if (balloon_anime != null)
			{
				guild_balloon_anime.SetTrigger("entry");
			}
		}

		private void CloseGuildBalloon()
		{
			// GuildCloseWait blocks new balloons until Balloon.OnOnt calls EndCloseGuildBalloon.
			balloonStatus = BalloonStatus.GuildCloseWait;
			guild_balloon.on_out_anim = EndCloseGuildBalloon;
			guild_balloon_anime.SetTrigger("out");
		}

		private void EndCloseGuildBalloon()
		{
			guild_balloon_obj.SetActive(false);
			balloonStatus = BalloonStatus.None;
		}

		private void EnableUpdate()
		{
			var instance = TALVORA.Common.Singleton<ChatManager>.Instance;
			// Does nothing without a ChatManager instance or when already subscribed.
			if (instance != null && !isOnMessage)
			{
				isOnMessage = true;
				instance.OnMessageUpdated += this.UpdateList;
				instance.OnMessageGuildUpdated += this.UpdateGuildList;
			}
		}

		private void DisableUpdate()
		{
			var instance = TALVORA.Common.Singleton<ChatManager>.Instance;
			if (instance != null && isOnMessage)
			{
				isOnMessage = false;
				instance.OnMessageUpdated -= this.UpdateList;
				instance.OnMessageGuildUpdated -= this.UpdateGuildList;
			}
		}

		/// <summary>
		/// 一般のリスト
		/// </summary>
		private void UpdateList()
		{
			var instance = TALVORA.Common.Singleton<ChatManager>.Instance;
			List<ChatManager.ChatData> data_list = instance.MessageNewArrivalsList;
			if (data_list.Count > 0)
			{
				for (int i = 0; i < data_list.Count; ++i)
				{
					// システム系のメッセージは入れない
					if (data_list[i].msg_type != (sbyte)ChatManager.MsgType.NgWord)
					{
						list.RemoveAll(T => (T.catFlag & ChatManager.CatFlag.Normal) != 0);
						list.Add(data_list[i]);
					}
				}
			}
		}

		/// <summary>
		/// ギルドのリスト
		/// </summary>
		private void UpdateGuildList()
		{
			var instance = TALVORA.Common.Singleton<ChatManager>.Instance;
			List<ChatManager.ChatData> data_list = instance.MessageGuildNewArrivalsList;
			if (data_list.Count > 0)
			{
				for (int i = 0; i < data_list.Count; ++i)
				{
					// Only messages whose IsUserChat returns true are queued, each clearing
					// pending Guild-flagged entries first.
					if (data_list[i].IsUserChat())
					{
						list.RemoveAll(T => (T.catFlag & ChatManager.CatFlag.Guild) != 0);
						list.Add(data_list[i]);
					}
				}
			}
		}

		/// <summary>
		/// 一番上を抜く.
		/// </summary>
		private void RemoveTop()
		{
			if (list != null)
			{
				if (list.Count > 0)
				{
					// Removes the last element, which is the newest entry.
					list.RemoveAt(list.Count - 1);
				}
			}
		}

		private void ClearList()
		{
			list.Clear();
		}

		#region MonoBehaviour

		void Awake()
		{
		}

		void Start()
		{

		}

		void Update()
		{
			switch (balloonStatus)
			{
				case BalloonStatus.Open:    // ふきだし表示
					balloon_timer += Time.unscaledDeltaTime;
					// Once 3 seconds of unscaled time pass, the out animation starts and the timer
					// resets.
					if (balloon_timer >= balloon_close_time)
					{
						CloseNormalBalloon();
						balloon_timer = 0;
					}
					break;
				case BalloonStatus.GuildOpen:    // ふきだし表示
					balloon_timer += Time.unscaledDeltaTime;
					if (balloon_timer >= balloon_close_time)
					{
						CloseGuildBalloon();
						balloon_timer = 0;
					}
					break;
				case BalloonStatus.None:    // 表示もしくは非表示中.
					if(list != null)
					{
						// New balloons are only created from None, so one balloon is shown at a
						// time.
						CreateBalloon();
					}
					break;
				case BalloonStatus.CloseWait:    // 非表示中.
					break;
				case BalloonStatus.GuildCloseWait:    // 非表示中
					break;
			}
		}

		void OnDestroy()
		{
			// Unsubscribes so the singleton's events no longer call into this destroyed component.
			DisableUpdate();
		}

		#endregion
	}
}
