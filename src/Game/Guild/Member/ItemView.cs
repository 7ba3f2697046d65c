/*
 * Fills one row of the guild member list: name, comment, position bar, new marker, time since last
 * login, avatar icon and the action buttons for the scene. StartItem and RefreshItem differ only
 * in the animation trigger. Both run Setup, which reuses the position bar and icon made on an
 * earlier call. Button clicks report their ButtonView.Type through onClick, and avatar taps report
 * the member's user id through onSelectUser.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Http.Guild;
using Peltevex.Http.Devil;
using Peltevex.Common;
using Peltevex.Sys.UI;
using Peltevex.Common.UI;
using TALVORA.uGUI;
using TALVORA.Common;

namespace Peltevex.Game.Guild.Member {
public class ItemView : MonoBehaviour {
	public Action<ButtonView.Type> onClick;
	public Action<int> onSelectUser;
	[SerializeField] Animator anim;
	[SerializeField] Transform trsRejectRoot;
	[SerializeField] Transform trsAcceptRoot;
	[SerializeField] Transform trsLeadersetRoot;
	[SerializeField] Transform trsRemoveRoot;
	[SerializeField] Transform trsPositionbarRoot;
	[SerializeField] Transform trsAvatorRoot;
	[SerializeField] Text txtName;
	[SerializeField] Text txtComment;
	[SerializeField] Text txtLoginTime;
	[SerializeField] GameObject goNewIcon;
	ButtonView[] buttons;
	PositionbarView positionView;
	DevilIconView icon;

	public void StartItem(SCMemberData member, Model.Scene scene) {
		anim.SetTrigger("entry");
		Setup(member, scene);
	}

	public void RefreshItem(SCMemberData member, Model.Scene scene) {
		anim.ResetTrigger("stay");
		anim.SetTrigger("stay");
		Setup(member, scene);
	}

	void Setup(SCMemberData member, Model.Scene scene) {
		txtName.text = member.name;
		txtComment.text = member.comment;
		// Applicant rows have no position bar.
		if (scene != Model.Scene.Applicant) {
			if (positionView == null) {
				positionView = PositionbarView.Create(member.position, trsPositionbarRoot);
			}
			else {
				positionView.Setup(member.position);
			}
		}
		goNewIcon.SetActive(member.is_new);
		if (member.login_ts > 0) {
			// diff is in milliseconds. Under an hour shows minutes, under a day shows hours, and
			// anything longer shows days, each rounded down; 5,400,000 ms is 90 minutes and shows
			// as 1 hour.
			var diff = TALVORA.Common.Time.Manager.clientTime-member.login_ts;
			if (diff < 3600000L) {
				var min = (int)(diff/60000L);
				txtLoginTime.text = TALVORA.Text.Manager.GetText("guild_member_logintime_min", min);
			}
			else if (diff < 86400000L) {
				var hour = (int)(diff/3600000L);
				txtLoginTime.text = TALVORA.Text.Manager.GetText("guild_member_logintime_hour", hour);
			}
			else {
				var day = (int)(diff/86400000L);
				txtLoginTime.text = TALVORA.Text.Manager.GetText("guild_member_logintime_day", day);
			}
		}
		else {
			txtLoginTime.text = string.Empty;
		}
		// The icon is hidden first, so a reused row shows no old avatar when this member has none
		// or it is not found.
		if (icon != null) {
			icon.gameObject.SetActive(false);
		}
		if (member.avator_id != 0) {
			var avatorDevil = Context.FindDevil(member.avator_id);
			if (avatorDevil != null) {
				if (icon == null) {
					icon = DevilIconView.Create(member.user_id, member.avator_id, member.no, false, trsAvatorRoot);
				}
				else {
					icon.gameObject.SetActive(true);
					icon.Setup(member.user_id, member.avator_id, member.no, false);
				}
				// Both tap and long press report member.user_id rather than the id passed in.
				icon.onClick = icon.onLongPress = userId => {
					if (onSelectUser != null) {
						onSelectUser(member.user_id);
					}
				};
			}
		}
		SetButton(scene, member);
	}

	void SetButton(Model.Scene scene, SCMemberData member) {
		// Buttons are made once per row, so later calls keep the buttons of the first scene.
		if (buttons != null) {
			return;
		}
		switch (scene) {
			case Model.Scene.Applicant:
				buttons = new ButtonView[2];
				buttons[0] = ButtonView.Create(trsAcceptRoot, ButtonView.Type.Accept);
				buttons[1] = ButtonView.Create(trsRejectRoot, ButtonView.Type.Reject);
				buttons[0].onClick = type => { onClick(type); };
				buttons[1].onClick = type => { onClick(type); };
				break;
			case Model.Scene.Leaderset:
				buttons = new ButtonView[1];
				buttons[0] = ButtonView.Create(trsLeadersetRoot, ButtonView.Type.Leaderset);
				buttons[0].onClick = type => { onClick(type); };
				break;
			case Model.Scene.Remove:
				buttons = new ButtonView[1];
				buttons[0] = ButtonView.Create(trsRemoveRoot, ButtonView.Type.Remove);
				buttons[0].onClick = type => { onClick(type); };
				break;
		}
	}
}
}
