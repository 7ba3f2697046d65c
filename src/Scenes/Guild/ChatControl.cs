/*
 * Places guild chat messages on two fixed sets of character slots: active slots with balloons and
 * wait slots without. Setup fills the slots from the newest messages, one per distinct user, and
 * falls back to active members who have no chat. ChatManager's update event runs OnUpdateChat.
 * That call copies new user chats into stackList through Stack and then runs ChatExec, which
 * Update also runs every three seconds. ChatExec shows chats newer than latestComment: a speaker
 * already in an active slot speaks in place; otherwise the speaker is swapped into the least
 * recent active slot. Initialize must supply model before Setup.
 */
using TALVORA.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Http.Guild;
using Peltevex.Sys.Chat;

namespace Peltevex.Scenes.Guild
{
    public class ChatControl : MonoBehaviour
    {
		/// <summary>
		/// Stack keeps at most this many chats, evicting the oldest first.
		/// </summary>
		private const int STACK_MAX = 100;

		private const float UPDATE_TIME = 3f;

		[SerializeField]
        private ChatCharaView[] waitCharas;

        [SerializeField]
        private ChatCharaView[] activeCharas;

        private Model model;

		/// <summary>
		/// Highest chat uid already shown. GetChatList only returns chats newer than this.
		/// </summary>
		private long latestComment;

		public Action<int> onSelectPlayer;

		private float updateTimer;

		private List<ChatManager.ChatData> stackList = new List<ChatManager.ChatData>();

		public void Initialize(Model model)
		{
			this.model = model;
		}

		/// <summary>
		/// Active slots, then wait slots, take successive distinct users through usedUserIds. Only
		/// active slots count their chat as shown.
		/// </summary>
		public void Setup()
		{
			List<ChatManager.ChatData> messageGuildList = ChatManager.Instance.MessageGuildList;
			List<int> usedUserIds = new List<int>();
			int filled = 0;
			for (int i = 0; i < this.activeCharas.Length; i++)
			{
				this.activeCharas[i].onSelect = delegate(int _userId)
				{
					if (this.onSelectPlayer != null)
					{
						this.onSelectPlayer(_userId);
					}
				};
				KeyValuePair<SCMemberData, ChatManager.ChatData> lastChat = this.GetLastChat(filled, usedUserIds, messageGuildList);
				if (lastChat.Key == null)
				{
					continue;
				}
				this.activeCharas[i].Setup(lastChat.Key, lastChat.Value);
				this.Comment(lastChat.Value);
				filled++;
			}
			for (int i = 0; i < this.waitCharas.Length; i++)
			{
				this.waitCharas[i].onSelect = delegate(int _userId)
				{
					if (this.onSelectPlayer != null)
					{
						this.onSelectPlayer(_userId);
					}
				};
				KeyValuePair<SCMemberData, ChatManager.ChatData> lastChat = this.GetLastChat(filled, usedUserIds, messageGuildList);
				if (lastChat.Key == null)
				{
					continue;
				}
				this.waitCharas[i].Setup(lastChat.Key, lastChat.Value);
				filled++;
			}
		}

		private KeyValuePair<SCMemberData, ChatManager.ChatData> GetLastChat(int idx, List<int> userList, List<ChatManager.ChatData> chatList)
		{
			if (chatList == null)
			{
				return new KeyValuePair<SCMemberData, ChatManager.ChatData>(null, null);
			}
			SCMemberData member = null;
			ChatManager.ChatData chat = null;
			// Walks chatList from the end. Each examined user is marked used even when the model
			// has no such member, so that user is not tried again.
			for (int i = chatList.Count - 1; i >= 0; i--)
			{
				if (chatList[i] != null)
				{
					int user_id = chatList[i].user_id;
					if (user_id != 0)
					{
						if (!userList.Contains(user_id))
						{
							userList.Add(user_id);
							member = this.model.FindMember(user_id);
							chat = chatList[i];
							if (member != null)
							{
								break;
							}
						}
					}
				}
			}
			// If no chat from a known, unused member was found, takes the first unused active
			// member with no chat. Returns nulls when no one is left.
			if (member == null)
			{
				chat = null;
				SCMemberData[] activeMembers = this.model.ActiveMembers;
				for (int i = 0; i < activeMembers.Length; i++)
				{
					if (activeMembers[i] != null)
					{
						int user_id = activeMembers[i].user_id;
						if (!userList.Contains(user_id))
						{
							userList.Add(user_id);
							member = activeMembers[i];
							break;
						}
					}
				}
			}
			return new KeyValuePair<SCMemberData, ChatManager.ChatData>(member, chat);
		}

		/// <summary>
		/// Keeps only user chats whose uid is not already stacked. Senders unknown to the model are
		/// added to it first.
		/// </summary>
		private void Stack(List<ChatManager.ChatData> list)
		{
			if (list != null)
			{
				if (!(this.model == null))
				{
					for (int i = 0; i < list.Count; i++)
					{
						ChatManager.ChatData chat = list[i];
						if (chat != null)
						{
							if (chat.IsUserChat())
							{
								if (!this.stackList.Exists((ChatManager.ChatData t) => t.uid == chat.uid))
								{
									SCMemberData member = this.model.FindMember(chat.user_id);
									if (member == null)
									{
										this.model.AddMember(chat.guild_member_no, chat.user_id, chat.user, chat.guild_dvl_id);
									}
									if (this.stackList.Count >= STACK_MAX)
									{
										this.stackList.RemoveAt(0);
									}
									this.stackList.Add(chat);
								}
							}
						}
					}
				}
			}
		}

		private void Comment(ChatManager.ChatData chat)
		{
			if (chat != null)
			{
				if (chat.uid > this.latestComment)
				{
					this.latestComment = chat.uid;
				}
			}
		}

		/// <summary>
		/// Picks a slot to give up: one with no member, else one with no chat, else the lowest
		/// latest uid, with ties going to the later slot. For example, uids 5, 3, 3 pick the third
		/// slot.
		/// </summary>
		private ChatCharaView GetMuteChara(ChatCharaView[] charas)
		{
			ChatCharaView chatCharaView = Array.Find(charas, (ChatCharaView t) => t.Member == null);
			if (chatCharaView == null)
			{
				chatCharaView = Array.Find(charas, (ChatCharaView t) => t.LatestChat == null);
				if (chatCharaView == null)
				{
					chatCharaView = charas[0];
					for (int i = 1; i < charas.Length; i++)
					{
						if (charas[i].LatestChat == null)
						{
							chatCharaView = charas[i];
							break;
						}
						if (charas[i].LatestChat.uid <= chatCharaView.LatestChat.uid)
						{
							chatCharaView = charas[i];
						}
					}
				}
			}
			return chatCharaView;
		}

		private ChatCharaView GetChara(ChatCharaView[] charas, int userId)
		{
			return Array.Find(charas, delegate(ChatCharaView t)
			{
				if (t.Member == null)
				{
					return false;
				}
				return t.Member.user_id == userId;
			});
		}

		/// <summary>
		/// Resetting the timer delays the next periodic ChatExec by a full interval after each
		/// update event.
		/// </summary>
		private void OnUpdateChat()
		{
			this.Stack(ChatManager.Instance.MessageGuildList);
			this.ChatExec();
			this.updateTimer = UPDATE_TIME;
		}

		private List<ChatManager.ChatData> GetChatList()
		{
			List<ChatManager.ChatData> list = new List<ChatManager.ChatData>();
			for (int i = 0; i < this.stackList.Count; i++)
			{
				if (this.stackList[i].uid > this.latestComment)
				{
					list.Add(this.stackList[i]);
				}
			}
			// Drops every entry whose user appears again later in the list, keeping each user's
			// last entry. For example, users A, B, A become B, A. Removal runs backwards so the
			// saved indexes stay valid.
			List<int> duplicateIndexes = new List<int>();
			for (int i = 0; i < list.Count; i++)
			{
				int user_id = list[i].user_id;
				for (int j = i + 1; j < list.Count; j++)
				{
					if (user_id == list[j].user_id)
					{
						duplicateIndexes.Add(i);
						break;
					}
				}
			}
			for (int i = duplicateIndexes.Count - 1; i >= 0; i--)
			{
				list.RemoveAt(duplicateIndexes[i]);
			}
			return list;
		}

		private void ChatExec()
		{
			List<ChatManager.ChatData> chatList = this.GetChatList();
			for (int i = 0; i < chatList.Count; i++)
			{
				// At most activeCharas.Length chats are handled per pass, and chats skipped for an
				// unknown sender count toward that limit.
				if (i >= this.activeCharas.Length)
				{
					break;
				}
				ChatManager.ChatData chat = chatList[i];
				if (chat != null)
				{
					SCMemberData member = this.model.FindMember(chat.user_id);
					if (member != null)
					{
						ChatCharaView activeChara = null;
						ChatCharaView waitChara = null;
						activeChara = this.GetChara(this.activeCharas, chat.user_id);
						if (activeChara != null)
						{
							activeChara.Speak(chat);
							this.Comment(chat);
						}
						else
						{
							// The wait slot takes over the active slot's member and chat, and the
							// active slot gets the speaker. If the active slot was empty,
							// src.Setup returns without change.
							Action<ChatCharaView, ChatCharaView> action = delegate(ChatCharaView src, ChatCharaView dst)
							{
								src.Setup(dst.Member, dst.LatestChat);
								dst.Setup(member, chat);
								this.Comment(chat);
							};
							waitChara = this.GetChara(this.waitCharas, chat.user_id);
							activeChara = this.GetMuteChara(this.activeCharas);
							// If the speaker already sits in a wait slot, that slot is used for
							// the swap so the speaker is not shown twice. Otherwise the least
							// recent wait slot is displaced.
							if (waitChara != null)
							{
								action(waitChara, activeChara);
							}
							else
							{
								waitChara = this.GetMuteChara(this.waitCharas);
								action(waitChara, activeChara);
							}
						}
					}
				}
			}
		}

        private void Awake()
        {
			ChatManager instance = ChatManager.Instance;
			// Paired with the removal in OnDestroy, so a destroyed control is not called back.
			instance.OnMessageGuildUpdated = (Action)Delegate.Combine(instance.OnMessageGuildUpdated, new Action(this.OnUpdateChat));
		}

        private void Start()
        {
			this.updateTimer = UPDATE_TIME;
		}

		private void Update()
		{
			this.updateTimer -= Time.unscaledDeltaTime;
			// Runs ChatExec every UPDATE_TIME seconds of unscaled time, so a changed time scale
			// does not slow it.
			if (!(this.updateTimer > 0f))
			{
				this.ChatExec();
				this.updateTimer = UPDATE_TIME;
			}
		}

		private void OnDestroy()
		{
			ChatManager instance = ChatManager.Instance;
			instance.OnMessageGuildUpdated = (Action)Delegate.Remove(instance.OnMessageGuildUpdated, new Action(this.OnUpdateChat));
		}
	}
}
