/*
 * Shows one speech balloon with a speaker name and message, picking one of three balloon sizes
 * from how many lines the message wraps to. Setup measures the message against a hidden dummy
 * Text, caps it at three lines, shows the matching balloon and fires its entry trigger. When the
 * balloon's animation event arrives, Finished hides every balloon and sets sizeIndex back to -1.
 * sizeIndex is the state shared by all members: Open clears a shown balloon at once before the new
 * Setup, and Close plays the out animation.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Guild
{
	using Manager = Peltevex.Sys.UI.Manager;
	public class ChatBalloonView : MonoBehaviour
	{
		[Serializable]
		public class Balloon
		{
			public GameObject go;
			public Animator anim;
			public Text txtName;
			public Text txtMsg;
			public EventReceiver evt;
		}

		[SerializeField]
		private Balloon[] balloons;

		[SerializeField]
		private Text txtDummy;

		public Action onComment;

		private Mode mode;

		private enum State
		{
			None,
			OutWait,
			EntryWait,
			Stay
		}

		/// <summary>
		/// Index into balloons of the balloon being shown: 0, 1 or 2 for one, two, or three lines.
		/// A value of -1 means none is shown, which Close and Open check.
		/// </summary>
		private int sizeIndex = -1;

		/// <summary>
		/// Null when no balloon is shown, so IsEntry, IsStay and IsOut report false then; otherwise
		/// reads layer 0 of the shown balloon's animator.
		/// </summary>
		private AnimatorStateInfo? AnimStateInfo
		{
			get
			{
				if (sizeIndex < 0)
				{
					return null;
				}
				return balloons[sizeIndex].anim.GetCurrentAnimatorStateInfo(0);
			}
		}

		private bool IsEntry
		{
			get
			{
				AnimatorStateInfo? animStateInfo = AnimStateInfo;
				if (!animStateInfo.HasValue)
				{
					return false;
				}
				if (!animStateInfo.GetValueOrDefault().IsName("guild_balloon_entry"))
				{
					return false;
				}
				return true;
			}
		}

		private bool IsStay
		{
			get
			{
				AnimatorStateInfo? animStateInfo = AnimStateInfo;
				if (!animStateInfo.HasValue)
				{
					return false;
				}
				if (!animStateInfo.GetValueOrDefault().IsName("guild_balloon_stay"))
				{
					return false;
				}
				return true;
			}
		}

		private bool IsOut
		{
			get
			{
				AnimatorStateInfo? animStateInfo = AnimStateInfo;
				if (!animStateInfo.HasValue)
				{
					return false;
				}
				if (!animStateInfo.GetValueOrDefault().IsName("guild_balloon_out"))
				{
					return false;
				}
				return true;
			}
		}

		public static ChatBalloonView Create(Transform root)
		{
			return Manager.Create<ChatBalloonView>("Prefabs/Guild/guild_balloon", root);
		}

		public static ChatBalloonView Create(string name, string msg, Transform root)
		{
			ChatBalloonView chatBalloonView = ChatBalloonView.Create(root);
			chatBalloonView.Setup(name, msg);
			return chatBalloonView;
		}

		/// <summary>
		/// Clearing the entry trigger first keeps a pending entry from firing after out. Does
		/// nothing when no balloon is shown.
		/// </summary>
		public void Close()
		{
			if (this.sizeIndex >= 0)
			{
				this.balloons[this.sizeIndex].anim.ResetTrigger("entry");
				this.balloons[this.sizeIndex].anim.SetTrigger("out");
			}
		}

		/// <summary>
		/// Hides any shown balloon at once, without the out animation, before laying out the new
		/// message.
		/// </summary>
		public void Open(string name, string msg)
		{
			if (this.sizeIndex >= 0)
			{
				this.Finished();
			}
			this.Setup(name, msg);
		}

		private void Setup(string name, string msg)
		{
			if (name == null || msg == null)
			{
				return;
			}
			// Wraps msg by hand. Each char is appended only if the line plus that char, measured
			// with the dummy's generator and divided by pixelsPerUnit, stays narrower than the
			// dummy's width. Otherwise the line is closed and the same char is retried on the next
			// line.
			string line = string.Empty;
			float maxWidth = this.txtDummy.rectTransform.rect.width;
			TextGenerator cachedTextGeneratorForLayout = this.txtDummy.cachedTextGeneratorForLayout;
			TextGenerationSettings generationSettings = this.txtDummy.GetGenerationSettings(this.txtDummy.rectTransform.rect.size);
			float pixelsPerUnit = this.txtDummy.pixelsPerUnit;
			int i = 0;
			int lineCount = 1;
			List<string> lines = new List<string>();
			while (i < msg.Length)
			{
				string ch = new string(msg[i], 1);
				if (ch == Environment.NewLine || ch == "\n")
				{
					line += msg[i];
					i++;
					// A line break on the third line ends the message there, and the text after it
					// is dropped.
					if (lineCount == 3)
					{
						break;
					}
					lines.Add(line);
					line = string.Empty;
					lineCount++;
				}
				else
				{
					float width = cachedTextGeneratorForLayout.GetPreferredWidth(line + msg[i], generationSettings) / pixelsPerUnit;
					if (width < maxWidth)
					{
						line += msg[i];
						i++;
					}
					else
					{
						// Overflow on the third line swaps its last char for the common_leader
						// text and drops the rest of the message.
						if (lineCount == 3)
						{
							line = line.Substring(0, line.Length - 1);
							line += TALVORA.Text.Manager.GetText("common_leader", new object[0]);
							break;
						}
						lines.Add(line);
						line = string.Empty;
						lineCount++;
					}
				}
			}
			lines.Add(line);
			msg = string.Empty;
			for (int j = 0; j < lines.Count; j++)
			{
				msg += lines[j];
			}
			lines.Clear();
			this.sizeIndex = 0;
			// Example: "ab\ncd" closes "ab\n" as line one and "cd" as line two, so lineCount is 2
			// and balloon 1 is used.
			switch (lineCount)
			{
			default:
				this.sizeIndex = 2;
				break;
			case 1:
				this.sizeIndex = 0;
				break;
			case 2:
				this.sizeIndex = 1;
				break;
			}
			Balloon balloon = this.balloons[this.sizeIndex];
			balloon.go.SetActive(true);
			balloon.txtName.text = name;
			balloon.txtMsg.text = msg;
			// When the balloon's EventReceiver raises its event, Finished hides the balloon and
			// frees sizeIndex.
			balloon.evt.onEvent = delegate
			{
				this.Finished();
			};
			balloon.anim.ResetTrigger("out");
			balloon.anim.SetTrigger("entry");
			if (this.onComment != null)
			{
				this.onComment();
			}
		}

		/// <summary>
		/// Clears every balloon, not only the shown one, so no stale name or text carries into the
		/// next Setup.
		/// </summary>
		private void Finished()
		{
			for (int i = 0; i < this.balloons.Length; i++)
			{
				this.balloons[i].go.SetActive(false);
				this.balloons[i].txtName.text = string.Empty;
				this.balloons[i].txtMsg.text = string.Empty;
			}
			this.sizeIndex = -1;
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
