/*
 * Sets up a dialog with a localized title and message and one Close button, and puts one icon per
 * devil under trsDevilRootArray.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Sys;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Utility;
using Peltevex.Utility.MVC;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Devil;
using Peltevex.Sys.UI;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Http.Present;


namespace Peltevex.Scenes.Party.Duplicate
{
	public class View : Peltevex.Common.UI.Dialog.View
	{
		public Action onClosed;
		public Action<SCDevil> onLongPressItem;

		[SerializeField] private Transform trsDevilRootArray;

		public static View Create(SCDevil[] devils)
		{
			// Created in the "duplicate" group, which the scene clears when destroyed.
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/BattleParty/Duplicate/duplicate_ui", null, "duplicate", null, TALVORA.uGUI.Layer.UI, true);
			view.Setup(devils);
			return view;
		}

		private void Setup(SCDevil[] devils)
		{
			string title = TALVORA.Text.Manager.GetText("battle_party_duplicate_title");
			string msg = TALVORA.Text.Manager.GetText("battle_party_duplicate_msg");
			// The close callback ignores the pressed button index and raises onClosed on any
			// close.
			base.Setup(title, msg, (i) => {if (null != this.onClosed) { this.onClosed(); }}, Size.None,
						new Peltevex.Common.UI.Dialog.Button[]{Peltevex.Common.UI.Dialog.Button.Close});
			for (int i = 0; i < devils.Length; i++)
			{
				IconSView devil_item = IconSView.Create(devils[i], this.trsDevilRootArray);
				// A long press on an icon is forwarded with that icon's devil, when a handler is
				// set.
				devil_item.onLongPress = (devil) =>
				{
					if (null != this.onLongPressItem)
					{
						this.onLongPressItem(devil);
					}
				};
			}
		}
	}
}
