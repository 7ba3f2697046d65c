/*
 * Fills one row of the guild list: icon, name, leader, style, member count, a comment cut to the
 * row's width, and an action button whose click reports the row's guild. Setup builds the button
 * and, for Search rows, the entry bar, then fills the row. Refresh refills a row that Setup has
 * already built. The focus setters tag parts of the row for the tutorial.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Peltevex.Http.Guild;
using Peltevex.Http.Devil;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using TALVORA.uGUI;
using TALVORA.Touch;
using TALVORA.Common;
using Peltevex.Game.Tutorial;

namespace Peltevex.Game.Guild.List {
public class ItemView : MonoBehaviour  {
	public Action<SCGuildData> onClick;
	[SerializeField] Animator anim;
	[SerializeField] RawImage rimg;
	[SerializeField] Text txtName;
	[SerializeField] Text txtLeader;
	[SerializeField] Text txtStyle;
	[SerializeField] Text txtMember;
	[SerializeField] Text txtComment;
	[SerializeField] Transform trsJoinRoot;
	[SerializeField] Transform trsCancelRoot;
	[SerializeField] Transform trsEntryRoot;
	[SerializeField] GameObject goIgtStyle;
	ButtonView btnView;
	EntryBarView entryBarView;

	public int StyleFocus {
		set {
			goIgtStyle.tag = Tutorial.Utility.GetNodeTag(value);
		}
	}

	public int EntryFocus {
		set {
			// entryBarView is only created for Search rows, so this setter depends on the row
			// being one.
			entryBarView.tag = Tutorial.Utility.GetNodeTag(value);
		}
	}

	public void Setup(SCGuildData guild, Model.Type type) {
		var root = trsCancelRoot;
		if (type == Model.Type.Search) {
			root = trsJoinRoot;
		}
		btnView = ButtonView.Create(type, root);
		if (type == Model.Type.Search) {
			entryBarView = EntryBarView.Create(guild.entry, trsEntryRoot);
		}
		_Setup(guild);
		anim.SetTrigger("entry");
	}

	public void Refresh(SCGuildData guild) {
		_Setup(guild);
		anim.SetTrigger("stay");
	}

	void _Setup(SCGuildData guild) {
		// The image is reset first so a reused row does not keep the previous guild's icon when
		// this guild has none.
		rimg.texture = Context.TexDummy;
		if (guild.symbol != 0) {
			var devil = Context.FindDevil(guild.symbol);
			if (devil != null) {
				var fn = Static.GetImageFilePath(Static.Icon.DevilSmall, devil.img);
				ImageLoader.Request(rimg, fn);
			}
		}
		txtName.text = guild.name;
		txtLeader.text = guild.leader_name;
		txtStyle.text = Utility.GetStyleString(guild.style);
		txtMember.text = TALVORA.Text.Manager.GetText("game_num_slash_max", guild.member_num, guild.member_max);
		txtComment.text = GetCompComment(guild.comment);
		btnView.onClick = () => {
			if (onClick != null) {
				onClick(guild);
			}
		};
		if (entryBarView != null) {
			entryBarView.Setup(guild.entry);
		}
	}

	/// <summary>
	/// Adds characters while the measured width, in units, stays below the text rect's width. At
	/// the first overflow, the last kept character is replaced by the common_leader text. With
	/// width 100 and 12-unit characters, eight fit (96) and the ninth fails (108), so seven remain
	/// plus the suffix.
	/// </summary>
	string GetCompComment(string str) {
		var comp = string.Empty;
		var width = txtComment.rectTransform.rect.width;
		var tg = txtComment.cachedTextGeneratorForLayout;
		var tgs = txtComment.GetGenerationSettings(txtComment.rectTransform.rect.size);
		var pixelsPerUnit = txtComment.pixelsPerUnit;
		for (var i = 0; i < str.Length; ) {
			var w = tg.GetPreferredWidth(comp + str[i], tgs)/pixelsPerUnit;
			if (w < width) {
				comp += str[i];
				++i;
			}
			else {
				comp = comp.Substring(0, comp.Length - 1);
				comp += TALVORA.Text.Manager.GetText("common_leader");
				break;
			}
		}
		return comp;
	}
}
}
