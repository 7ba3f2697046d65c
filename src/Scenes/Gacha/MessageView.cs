/*
 * Shows a gacha message dialog with a close button: Create loads the prefab into the "gacha" UI
 * group and calls Setup, which registers the back key and forwards closing to onClosed; OnDestroy
 * unregisters it.
 */
using System;
using UnityEngine;
using TALVORA.Scene;

using Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.Gacha
{
	public class MessageView : Peltevex.Common.UI.Dialog.View, TALVORA.Scene.IBackKey
	{
		public Action onClosed = null;

		public static MessageView Create(string title, string msg)
		{
			var view = Peltevex.Sys.UI.Manager.Create<MessageView> ("Prefabs/Gacha/gacha_msg_dialog", null, "gacha", null, TALVORA.uGUI.Layer.UI, true);
			view.Setup (title, msg);
			return view;
		}


		public void Setup(string title, string msg)
		{
			BackKey.Mount (this);

			base.Setup(title, msg, (_tag) => {
				if (this.onClosed != null) {
					this.onClosed();
				}
			}, Size.None, Button.Close);
		}

		public void OnBackKey()
		{
			this.Close (0);
		}
		void OnDestroy()
		{
			BackKey.Unmount (this);
		}
	}
}
