/*
 * Shows a one-line notice and activates its object: either a localized channel-change message
 * built from a channel number, or a ready-made text.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys.Chat;

namespace Peltevex.Game.ChatLog
{
	public class ChangeChannelView : MonoBehaviour
	{
		[SerializeField] TextHyphenation txt;

		public void Setup(int ch)
		{
			this.gameObject.SetActive(true);
			txt.Text = TALVORA.Text.Manager.GetText("chat_channel_change", ch);
		}

		public void Setup(string mes)
		{
			this.gameObject.SetActive(true);
			txt.Text = mes;
		}
	}
}
