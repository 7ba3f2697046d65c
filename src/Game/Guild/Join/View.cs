/*
 * Builds the guild join confirmation dialog from one SCGuildData: the symbol's devil icon, name,
 * leader, style, entry type and comment. Its join button raises onOk and the dialog's close raises
 * onClosed, so the caller decides when to close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;
using Peltevex.Http.Guild;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Guild.Join {
public class View : Common.UI.Dialog.View {
	public Action onOk;
	public Action onClosed;
	[SerializeField] RawImage rimg;
	[SerializeField] Text txtName;
	[SerializeField] Text txtLeader;
	[SerializeField] Text txtStyle;
	[SerializeField] Text txtEntry;
	[SerializeField] Text txtDesc;

	public static View Create(SCGuildData guild) {
		var view = Manager.Create<View>("Prefabs/Guild/Join/guild_join_confirm_dialog", null, "guild_join", null, Layer.Overlay, true);
		view.Setup(guild);
		return view;
	}

	void Setup(SCGuildData guild) {
		// A symbol of 0, or one that Context.FindDevil does not find, leaves the image as the
		// prefab set it.
		if (guild.symbol != 0) {
			var devil = Context.FindDevil(guild.symbol);
			if (devil != null) {
				var fn = Static.GetImageFilePath(Static.Icon.DevilSmall, devil.img);
				ImageLoader.Request(rimg, fn);
			}
		}
		var btns = Common.UI.Dialog.Button.OkCancel;
		btns[0].isClose = true;
		// The join button keeps the dialog open, leaving the caller to close it once the request
		// is done.
		btns[1].isClose = false;
		btns[1].text = TALVORA.Text.Manager.GetText("guild_btn_join");
		btns[1].onClick = () => {
			if (onOk != null) {
				onOk();
			}
		};
		Setup(null, null, _ => {
			if (onClosed != null) {
				onClosed();
			}
		}, Size.None, btns);
		txtName.text = guild.name;
		txtLeader.text = guild.leader_name;
		txtStyle.text = Utility.GetStyleString(guild.style);
		txtEntry.text = Utility.GetEntryString(guild.entry);
		txtDesc.text = guild.comment;
	}
}
}
