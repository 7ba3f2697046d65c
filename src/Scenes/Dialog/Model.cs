/*
 * Holds the dialog's title, message, size, buttons, back permission and close callback. Initialize
 * fills it from the scene argument before the view is created.
 */
using Peltevex.Common.UI.Dialog;
using System;

namespace Peltevex.Scenes.Dialog
{
	public class Model
	{
		public string					title;
		public string					msg;
		public Action<int>				closed;
		public Common.UI.Dialog.Button[]	buttons;
		public Size size;
		public bool						enableBack;

		public void Initialize(string title, string msg, Size size, Action<int> closed, bool enableBack, params Common.UI.Dialog.Button[] buttons)
		{
			this.title = title;
			this.msg = msg;
			this.closed = closed;
			this.buttons = buttons;
			this.size = size;
			this.enableBack = enableBack;
		}
	}
}
