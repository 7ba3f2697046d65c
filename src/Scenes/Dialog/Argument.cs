/*
 * Bundles a dialog's title, message, size, close callback and buttons. The constructor always sets
 * enableBack to true, so a caller must set that field afterwards to turn back off.
 */
using System;

using Peltevex.Common.UI.Dialog;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Dialog
		{
			public class Argument
			{
				public string title;
				public string msg;
				public Action<int> closed;
				public Button[] buttons;
				public Size size;
				public bool enableBack;

				public Argument(string title, string msg, Size size, Action<int> closed, params Button[] buttons)
				{
					this.title = title;
					this.msg = msg;
					this.closed = closed;
					this.buttons = buttons;
					this.size = size;
					this.enableBack = true;
				}
			}
		}
	}
}
