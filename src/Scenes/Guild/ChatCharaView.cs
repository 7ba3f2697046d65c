/*
 * Shows one guild member slot as an icon, with a chat balloon unless isWait is set, and swaps that
 * slot to another member through out and entry animations. The first Setup builds the icon and
 * balloon and plays entry; later calls go through Change, which queues nextMember and nextChat and
 * sets the mode to Out. Out_Init closes the balloon, plays out, and sets Entry when the animator
 * event arrives. Entry_Init then promotes the queued member, rebuilds the icon and speaks the
 * queued chat if it is that member's.
 */
using TALVORA.Common;
using System;
using UnityEngine;
using Peltevex.Common.Animation;
using Peltevex.Game.Guild;
using Peltevex.Http.Guild;
using Peltevex.Sys.Chat;

namespace Peltevex.Scenes.Guild
{
	public class ChatCharaView : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private EventReceiver evt;

		[SerializeField]
		private bool isWait;

		public Action<int> onSelect;

		private SCMemberData member;

		private DevilIconView iconView;

		private ChatBalloonView balloon;

		private ChatManager.ChatData chat;

		private Mode mode;

		private enum State
		{
			None,
			Out,
			Entry,
			Stay
		}

		private SCMemberData nextMember;

		private ChatManager.ChatData nextChat;

		/// <summary>
		/// Returns the queued member while a change is pending, so callers see the incoming member
		/// before the swap animation ends.
		/// </summary>
		public SCMemberData Member
		{
			get
			{
				if (this.nextMember != null)
				{
					return this.nextMember;
				}
				return this.member;
			}
		}

		/// <summary>
		/// Returns whichever of the current and queued chat has the higher uid. For example, uids
		/// 10 and 12 give the queued one.
		/// </summary>
		public ChatManager.ChatData LatestChat
		{
			get
			{
				if (this.chat == null && this.nextChat == null)
				{
					return null;
				}
				if (this.chat == null)
				{
					return this.nextChat;
				}
				if (this.nextChat == null)
				{
					return this.chat;
				}
				ChatManager.ChatData result = this.chat;
				if (this.chat.uid < this.nextChat.uid)
				{
					result = this.nextChat;
				}
				return result;
			}
		}

		public DevilIconView IconView
		{
			get
			{
				return this.iconView;
			}
		}

		public void Setup(SCMemberData member, ChatManager.ChatData chat)
		{
			if (member == null)
			{
				return;
			}
			// The first call builds the icon and, unless isWait is set, a balloon. Later calls
			// animate a change instead.
			if (this.iconView == null)
			{
				this.member = member;
				this.iconView = DevilIconView.Create(member.user_id, member.avator_id, member.no, true, base.transform);
				this.iconView.onClick = (this.iconView.onLongPress = delegate(int _userId)
				{
					if (this.onSelect != null)
					{
						this.onSelect(_userId);
					}
				});
				if (!this.isWait)
				{
					this.balloon = ChatBalloonView.Create(this.iconView.BalloonRoot);
					this.balloon.onComment = delegate
					{
						this.iconView.Comment();
					};
				}
				if (chat != null)
				{
					this.Speak(chat);
				}
				this.anim.SetTrigger("entry");
			}
			else
			{
				this.Change(member, chat);
			}
		}

		/// <summary>
		/// Wait slots have no balloon and only record the chat. The shown name comes from member,
		/// not from any queued member.
		/// </summary>
		public void Speak(ChatManager.ChatData chat)
		{
			this.chat = chat;
			if (this.balloon != null)
			{
				this.balloon.Open(this.member.name, chat.msg);
			}
		}

		private void Change(SCMemberData member, ChatManager.ChatData chat)
		{
			this.nextMember = member;
			this.nextChat = chat;
			this.mode.set(State.Out);
		}

		private void Out_Init()
		{
			if (this.balloon != null)
			{
				this.balloon.Close();
			}
			this.anim.ResetTrigger("entry");
			this.anim.SetTrigger("out");
			this.evt.onEvent = delegate(int _value)
			{
				this.mode.set(State.Entry);
			};
		}

		private void Entry_Init()
		{
			if (this.nextMember != null)
			{
				this.member = this.nextMember;
				this.nextMember = null;
				this.iconView.Setup(this.member.user_id, this.member.avator_id, this.member.no, true);
				this.anim.ResetTrigger("out");
				this.anim.SetTrigger("entry");
				// A queued chat from a different user stays in nextChat and is not spoken.
				if (this.nextChat != null && this.member.user_id == this.nextChat.user_id)
				{
					this.chat = this.nextChat;
					this.nextChat = null;
					this.Speak(this.chat);
				}
			}
		}

		private void Awake()
		{
			this.mode = Mode.create<State>(this);
			this.mode.set(State.None);
		}

		private void Start()
		{
		}

		private void Update()
		{
			this.mode.proc();
		}

		private void OnDestroy()
		{
		}
	}
}
