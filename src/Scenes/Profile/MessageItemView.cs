/*
 * Shows one editable profile message. Create builds it from a prefab and calls Setup. Setup shows
 * the title and text, limits the input and raises onChange with the final text when editing ends.
 * Both Refresh overloads update the text without touching the title.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.User;

namespace Peltevex.Scenes.Profile
{
	public class MessageItemView : MonoBehaviour
	{
		public SCMessage Msg { get; private set; }

		public Action<string> onChange;

		[SerializeField]
		Text txtTitle;

		[SerializeField]
		InputField inpMsg;

		public MessageItemView()
		{
		}

		public static MessageItemView Create(SCMessage msg, Transform root)
		{
			var self = Peltevex.Sys.UI.Manager.Create<MessageItemView>("Prefabs/Profile/profile_msg_item", root, null, null);
			self.Setup(msg);
			return self;
		}

		public void Refresh(SCMessage msg)
		{
			Msg = msg;
			inpMsg.text = msg.msg;
		}

		/// <summary>
		/// Matches by the stored message type. Nothing changes if either side is null or no type
		/// matches.
		/// </summary>
		public void Refresh(SCMessage[] msgs)
		{
			if (msgs == null || Msg == null)
			{
				return;
			}

			var msg = Array.Find(msgs, t => t.type == Msg.type);
			if (msg != null)
			{
				Msg = msg;
				inpMsg.text = msg.msg;
			}
		}

		void Setup(SCMessage msg)
		{
			Msg = msg;
			txtTitle.text = msg.title;
			inpMsg.text = msg.msg;
			inpMsg.onValidateInput = (text, charIndex, addedChar) =>
			{
				// Characters that fail CheckSurrogate are dropped, since returning '\0' rejects
				// the typed character.
				if (!Peltevex.Common.Static.CheckSurrogate(addedChar))
					return '\0';

				// Counts the newlines already in the text, plus one if the new character is a
				// newline. Input is refused once the text has 24 characters or would hold more
				// than one newline. Example: "ab\ncd" plus '\n' gives a count of 2, so it is
				// rejected.
				int cnt = text.Length - text.Replace("\n", string.Empty).Length;
				if (addedChar == '\n')
					cnt++;

				if ((text.Length >= 24) || (cnt > 1))
					return '\0';
				return addedChar;
			};

			inpMsg.onEndEdit.AddListener((_msg) =>
			{
				if (onChange != null)
					onChange(_msg);
			});
		}
	}
}
