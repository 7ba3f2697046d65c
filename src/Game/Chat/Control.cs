/*
 * Keeps one chat-notice controller alive as a static instance on a "chat" object under the
 * context, and exposes static calls that do nothing when no instance exists. Create builds or
 * reuses the instance and runs Setup, which makes or re-enters the notice and attaches its click
 * handler. Clicking the notice opens a chat log unless the chat server is not connected. Update
 * drives the Mode state machine. Close pauses chat, quits the guild-first tutorial drama and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Tutorial;
using Peltevex.Scenes.Battle;
using Peltevex.Scenes.DevilSimple;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Chat;

namespace Peltevex.Game.Chat
{
	public class Control : MonoBehaviour
	{
		private enum State
		{
			None,
			Init,
			Wait,
			Notice,
			Term,
		}

		/// <summary>
		/// Seconds of unscaled time the Wait state lets pass before it switches to Notice.
		/// </summary>
		const int notice_interval = 10;

		/// <summary>
		/// Tutorial id whose drama is quit when chat closes; the chat log uses the same value for
		/// its tutorial.
		/// </summary>
		const int IGT_ID_GUILD_FIRST = 112;

		ChatNotice chat_notice;
		float notice_timer;

		static Control instance = null;
		Peltevex.Game.ChatLog.Control chatLog;

		TALVORA.Common.Mode	mode_;



		public static Control Create(Scene scene = Scene.Normal)
		{
			// A second Create reuses the live instance and only re-runs Setup, so the notice is
			// re-entered instead of rebuilt.
			if (instance != null)
			{
				instance.Setup(scene);
				return instance;
			}

			GameObject go = new GameObject("chat");
			go.transform.SetParent(Context.Instance.transform);

			// instance is assigned before Setup because Setup's SetMute and SetMuteGuild go
			// through the static instance. AddComponent has already run Awake by this point, so
			// mode_ exists when Setup sets the state.
			instance = go.AddComponent<Control>();
			instance.Setup(scene);

			ChatManager.Pause(false);
			return instance;
		}

		public static void Close()
		{
			ChatManager.Pause(true);

			if (instance != null)
			{
				instance.TermInGameTutorial();
				Destroy(instance.gameObject);
			}
			instance = null;
		}

		public static void EnableControl()
		{
			if (instance == null)
			{
				return;
			}

			instance.EnableEvents();
		}

		public static void DisableControl()
		{
			if (instance == null)
			{
				return;
			}

			instance.DisableEvents();
		}

		public static void ChangeRoot(Scene scene)
		{
			if (instance == null)
			{
				return;
			}

			instance.chat_notice.ChangeRoot(scene);
		}

		public static void CloseChatLog()
		{
			if (instance == null)
			{
				return;
			}

			if (instance.chatLog == null)
			{
				return;
			}

			instance.chatLog.Close();
		}

		public static bool IsEnableNoticeBtn()
		{
			if (instance == null)
			{
				return false;
			}

			// The button counts as enabled while a click handler is attached, which EnableEvents
			// and DisableEvents set and clear.
			return instance.chat_notice.onClickChatNotice != null;
		}

		public static bool IsChatOpen()
		{
			if (instance == null)
			{
				return false;
			}

			return instance.chatLog != null;
		}

		public static void SetActive(bool isActive)
		{
			if (instance == null)
			{
				return;
			}

			// Order matters: EnableEvents and DisableEvents act only while the notice object is
			// active, so it is activated before enabling and deactivated only after disabling.
			if (isActive)
			{
				instance.chat_notice.gameObject.SetActive(true);
				instance.EnableEvents();
			}
			else
			{
				instance.DisableEvents();
				instance.chat_notice.gameObject.SetActive(false);
			}
		}

		public static void SetBtnInteractable(bool isInteractable)
		{
			if (instance == null ||
				instance.chat_notice == null)
			{
				return;
			}

			instance.chat_notice.SetBtnInteractable(isInteractable);
		}

		public static void SetMute(bool isMute)
		{
			if (instance == null ||
				instance.chat_notice == null)
			{
				return;
			}

			instance.chat_notice.SetMute(isMute);
		}

		public static void SetMuteGuild(bool isMuteGuild)
		{
			if (instance == null ||
				instance.chat_notice == null)
			{
				return;
			}

			instance.chat_notice.SetMuteGuild(isMuteGuild);
		}

		// 初期化処理
		void Setup(Scene scene)
		{
			if (chat_notice == null)
			{
				chat_notice = ChatNotice.Create(scene);
			}
			else
			{
				chat_notice.OnEntry();
			}
			// Both mute flags are reset on every Setup, including when an existing instance is
			// reused.
			SetMute(false);
			SetMuteGuild(false);
			EnableEvents();

			mode_.set(State.Wait);
		}


		void EnableEvents()
		{
			// チャットノーティスボタンが有効か
			bool isActive = chat_notice.gameObject.activeSelf;
			// When the notice is inactive, neither the handler nor OnEntry is touched.
			if (isActive)
			{
				chat_notice.onClickChatNotice = this.OnClickChatNotice;
				chat_notice.OnEntry();
			}
		}


		void DisableEvents()
		{
			// チャットノーティスボタンが有効か
			bool isActive = chat_notice.gameObject.activeSelf;
			if (isActive)
			{
				chat_notice.onClickChatNotice = null;
				chat_notice.OnOut();
			}
		}


		void OnClickChatNotice()
		{
			if (chatLog == null)
			{
				if (!ChatManager.IsConnectChatServer())
				{
					// Events stay off while the dialog is up, so further taps do nothing; both the
					// OK and the cancel paths turn them back on.
					DisableEvents();
					new Peltevex.Common.UI.Dialog.Control(string.Empty, TALVORA.Text.Manager.GetText("chat_not_connect_server"), () =>
						{
							// OK
							EnableEvents();
						}, (_) =>
						{
							// キャンセル
							EnableEvents();
						},
						Peltevex.Common.UI.Dialog.Size.S, Peltevex.Common.UI.Dialog.Button.Close);
					return;
				}

				// A click while a log already exists does nothing. onClosed clears chatLog, so
				// IsChatOpen turns false and the next click opens a fresh log.
				chatLog = new Peltevex.Game.ChatLog.Control(chat_notice.GetLogRoot());
				chatLog.onClosed = () =>
				{
					chatLog = null;
				};
			}
		}

		// 初期化
		void Init_Init()
		{
		}

		// 閲覧待機
		void Wait_Init()
		{
			notice_timer = 0;
		}

		void Wait_Proc()
		{
			// Unscaled time keeps counting when timeScale changes. At 60 fps each frame adds about
			// 0.0167 s, so about 600 frames reach the 10-second interval.
			notice_timer += Time.unscaledDeltaTime;
			if (notice_interval <= notice_timer)
			{
				mode_.set(State.Notice);
			}
		}

		void TermInGameTutorial()
		{
			var v = Drama.ViewOnDrama.GetInstance();
			// Only the guild-first tutorial drama is quit; any other drama that is playing is left
			// running.
			if (v != null && v.GetCurrentPlayIgtId() == IGT_ID_GUILD_FIRST)
			{
				v.DramaQuit();
			}
		}


		/*--------------------*
		 * MonoBehaviour Event
		 *--------------------*/

		void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		void Start()
		{
		}

		void Update()
		{
			mode_.proc();
		}

		void OnDestroy()
		{
			// コンポーネント除去後にコードはあまり実行したくない
			DisableEvents();
			TALVORA.uGUI.Manager.ClearGroup("chat");
		}
	}
}
